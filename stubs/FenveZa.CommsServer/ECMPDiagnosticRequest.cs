// Stand-in for the maker's comms server library: asks a device for diagnostic attributes.
namespace FenveZa.CommsServer
{
    public class ECMPDiagnosticRequest : ECMPUserRequest
    {
        public ECMPDiagnosticRequest(T_DIAGNOSTIC_MODE mode, System.Collections.Generic.IEnumerable<T_DIAGNOSTIC_ATTRIBUTE> attributes)
        {
            Mode = mode;
            Attributes = System.Linq.Enumerable.ToArray(attributes);
        }

        public T_DIAGNOSTIC_MODE Mode { get; }

        public T_DIAGNOSTIC_ATTRIBUTE[] Attributes { get; }
    }
}
