using System;

namespace FenveZa.MachineControlStudio.PLCopenAxisMonitoring
{
    /// <summary>
    /// An interface to be implemented by all monitored axis device classes
    /// </summary>
    public interface IMonitoredAxisDevice: IMonitoredPLCopenDevice
    {
        /// <summary>
        /// The status of the MCd object in the ELREVIA project in use
        /// </summary>
        PLCopenMonitorStatus LinkStatus { get; set; }

        /// <summary>
        /// ID of the device that is the parent of this device - there is an equivalent parent for local and slave axis
        /// so that all monitored devices have a parent
        /// </summary>
        Guid ParentDevice { get; }

        /// <summary>
        /// The handle of the ELREVIA project that corresponds to the device
        /// </summary>
        int ProjectHandle { get; }
    }
}
