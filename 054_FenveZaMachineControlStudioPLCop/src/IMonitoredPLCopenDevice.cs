using System;

namespace FenveZa.MachineControlStudio.PLCopenAxisMonitoring
{
    /// <summary>
    /// Interface definition for classes instantiating with the IMonitoredPLCopenDevice interface, which all then
    /// have the access to a base set of properties common to all monitored devices - including other monitored
    /// devices that would have different members/data
    /// </summary>
    public interface IMonitoredPLCopenDevice
    {
        /// <summary>
        /// The type of monitored device that this is
        /// </summary>
        MonitoredPLCopenDeviceType DeviceType { get; }

        /// <summary>
        /// ID for this device
        /// </summary>
        Guid DeviceId { get; }

        /// <summary>
        /// The name of this device used for the choice of device (if a remote/local server axis) and to log errors
        /// </summary>
        string DeviceName { get; set; }

        /// <summary>
        /// The menu for this device based on its hierarchical arrangement by server/axis and so on
        /// </summary>
        int MenuNumber { get; set; }

        /// <summary>
        /// Each monitored device carries its own display scaling and units through this property,
        /// and it may be replaced as a whole.
        /// </summary>
        IPLCopenUserValues UserValues { get; set; }
    }

    /// <summary>
    /// Interface definition for the user values of a monitored device
    /// </summary>
    public interface IPLCopenUserValues
    {
        /// <summary>
        /// This sets the display scaling of the device, and changing it should lead to a DPs update
        /// on the monitor controls.
        /// </summary>
        short DecimalPlaces { get; set; }

        /// <summary>
        /// This is the unit text shown with the device values, applied to the controls through a
        /// UserUnits update.
        /// </summary>
        string UserUnits { get; set; }
    }
}
