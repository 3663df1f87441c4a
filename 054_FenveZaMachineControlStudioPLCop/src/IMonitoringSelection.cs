using _3S.ElreVia.DeviceObject;
using System.Collections.Generic;

namespace FenveZa.MachineControlStudio.PLCopenAxisMonitoring
{
    /// <summary>
    /// Interface defining information for ID of a selected monitored device or collection of devices, and access to
    /// the this information
    /// </summary>
    public interface IMonitoringSelection
    {
        /// <summary>
        /// The DeviceObject representing the parent monitor MCi configuration
        /// </summary>
        IDeviceObject MCiParent { get; }

        /// <summary>
        /// If there are multiple devices that are monitored (i.e. a collection), you can return the list of them here
        /// </summary>
        List<IMonitoredPLCopenDevice> MonitoredPLCopenDevices { get; }

        /// <summary>
        /// If there is a single device  that is monitored, where each monitored device can be accessed individually
        /// </summary>
        IMonitoredAxisDevice SelectedAxisDevice { get; }

        /// <summary>
        /// Indicates whether the MonitoringSelection refers to a single device or a collection of devices
        /// </summary>
        bool IsCollection { get; }

        /// <summary>
        /// A method facilitating comparisons of monitoring selections
        /// </summary>
        /// <param name="comparison">another selection of devices to compare against this</param>
        /// <returns>whether the new selection is the same as this</returns>
        bool Matches(IMonitoringSelection comparison);
    }
}
