using System;
using System.Collections.Generic;

namespace FenveZa.MachineControlStudio.AutoCode
{
    /// <summary>
    /// EventArgs for enabling/disabling adding an axis controller. Either a single modified device or
    /// a collection of modified devices can be included.
    /// </summary>
    public class AxisControllerAutoEnableEventArgs :  EventArgs
    {
        /// <summary>
        /// The GUID of the Remote Connector settings object.
        /// </summary>
        public Guid ConnectorId { get; }

        /// <summary>
        /// The GUID of the device that the connector setting was changed.
        /// </summary>
        public Guid ModifiedDeviceId {get;}

        /// <summary>
        /// An IEnumerable collection of the modified devices
        /// </summary>
        public IEnumerable<Guid> ModifiedDevicesIdCollection { get; }

        /// <summary>
        /// Whether the option has been enabled or disabled.
        /// </summary>
        public bool Enabled { get; }

        /// <summary>
        /// Constructor for setting where a single device has been modified.
        /// </summary>
        /// <param name="connectorId">The GUID of the connector settings object</param>
        /// <param name="modifiedDevice">The GUID of the modified device</param>
        /// <param name="enabled">Whether the option has been enabled or disabled</param>
        public AxisControllerAutoEnableEventArgs(Guid connectorId, Guid modifiedDevice, bool enabled)
        {
            // Only the single-device constructor sets ModifiedDeviceId;
            // ModifiedDevicesIdCollection stays null here, so consumers must check which of the
            // two is populated.
            ConnectorId = connectorId;
            ModifiedDeviceId = modifiedDevice; 
            Enabled= enabled;
        }

        /// <summary>
        /// Constructor for setting where a multiple devices have been modified.
        /// </summary>
        /// <param name="connectorId">The GUID of the connector settings object</param>
        /// <param name="modifiedDevices">The modified devices</param>
        /// <param name="enable">Whether the option has been enabled or disabled</param>
        public AxisControllerAutoEnableEventArgs(Guid connectorId, IEnumerable<Guid> modifiedDevices, bool enable) : this(connectorId, Guid.Empty, enable)
        {
            // Chains to the single-device constructor with Guid.Empty, so in the multi-device case
            // ModifiedDeviceId is always Guid.Empty and the devices are only in this collection.
            ModifiedDevicesIdCollection = modifiedDevices;
        }
        /// <summary>
        /// Leaves every property at its default: Guid.Empty ids, a null collection and Enabled
        /// false.
        /// </summary>
        public AxisControllerAutoEnableEventArgs() { }
    }
}
