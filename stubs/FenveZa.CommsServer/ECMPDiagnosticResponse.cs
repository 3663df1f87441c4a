// Stand-in for the maker's comms server library: a device's answer to a diagnostic request.
namespace FenveZa.CommsServer
{
    public class ECMPDiagnosticResponse
    {
        /// <summary>The space of each mounted file system; null when the device does not report it.</summary>
        public MountSpace[] FileSystemSpace { get; set; }

        /// <summary>The storage used, in percent.</summary>
        public uint SystemStatus { get; set; }
    }
}
