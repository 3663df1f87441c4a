namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// Application monitor parameters
    /// </summary>
    public enum ApplicationMonitorItems
    {
        /// <summary>
        /// Drive status (inhibit, ready, stop)
        /// </summary>
        DriveStatus = 0,

        /// <summary>
        /// Program status (stopped, running, exception)
        /// </summary>
        ProgramStatus = 1,

        /// <summary>
        /// Runtime status (active task id and global load information)
        /// </summary>
        RuntimeStatus = 2,

        /// <summary>
        /// Task information
        /// </summary>
        TaskStatus = 3,

        /// <summary>
        /// System status (UIP state, memory and cpu information)
        /// </summary>
        SystemStatus = 4,

        /// <summary>
        /// Cyclic link information
        /// </summary>
        CyclicLinks = 5,

        // The items 024's application monitor asks a controller for.
        PlcProgramStatus,

        FreeMemory,

        DtsPerSec,

        Tick
    }
}
