// Stand-in for the maker's comms server library: a device's answer to a diagnostic request.
namespace FenveZa.CommsServer
{
    public class ECMPDiagnosticResponse
    {
        /// <summary>The space of each mounted file system; null when the device does not report it.</summary>
        public MountSpace[] FileSystemSpace { get; set; }

        /// <summary>The storage used, in percent.</summary>
        public uint SystemStatus { get; set; }

        /// <summary>The application's share of the core, in percent, and the most since the last reset.</summary>
        public uint AppCoreUsagePercentage { get; set; }

        public uint AppCoreUsagePercentageWorstCase { get; set; }

        // The cyclic-data diagnostics (null: not asked for or not reported).
        public T_NETWORK_STATUS? NetworkStatus { get; set; }

        public uint? DeviceStatus { get; set; }

        public bool? DeviceStatusConfigurationValid { get; set; }

        public bool? DeviceStatusRunning { get; set; }

        public uint? CyclicRate { get; set; }

        public uint? TimeoutMessageCount { get; set; }

        public uint? LateMessageCount { get; set; }
    }
}
