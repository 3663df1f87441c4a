// Stand-in for the maker's comms server library: asks a device for diagnostic attributes.
namespace FenveZa.CommsServer
{
    public class ECMPDiagnosticRequest
    {
        public ECMPDiagnosticRequest(T_DIAGNOSTIC_MODE mode, T_DIAGNOSTIC_ATTRIBUTE[] attributes)
        {
            Mode = mode;
            Attributes = attributes;
        }

        public T_DIAGNOSTIC_MODE Mode { get; }

        public T_DIAGNOSTIC_ATTRIBUTE[] Attributes { get; }
    }
}
