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
        public List<MonitoredTaskObject> Tasks { get; } = new List<MonitoredTaskObject>();
    }
}
