namespace FenveZa.ElreVia.Comms
{
    using System.Collections.Generic;

    /// <summary>
    /// The result of one update of an application monitor.
    /// </summary>
    public class ApplicationMonitorResult
    {
        /// <summary>
        /// The load of each task the device reports (and of the whole application, as Global).
        /// </summary>
        public ApplicationMonitorResult()
        {
        }

        /// <summary>The result of a controller's diagnostics (024's application monitor).</summary>
        public ApplicationMonitorResult(FenveZa.CommsServer.ECMPDiagnosticResponse diagnostics)
        {
            Diagnostics = diagnostics;
        }

        public List<MonitoredTaskObject> Tasks { get; } = new List<MonitoredTaskObject>();

        public FenveZa.CommsServer.ECMPDiagnosticResponse Diagnostics { get; }

        public DriveStatus DriveStatus { get; set; }

        public int ProgramStatus { get; set; }
    }
}
