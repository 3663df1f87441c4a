namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.MonitorObjects
{
    using System;
    using FenveZa.MachineControlStudio.PLCopenAxisMonitoring;

    /// <summary>
    /// Base Class for a MonitoredDevice
    /// </summary>
    public class MonitoredPLCopenDevice : IMonitoredPLCopenDevice
    {
        /// <summary>Gets the type of the device.</summary>
        /// <value>The type of the device.</value>
        public MonitoredPLCopenDeviceType DeviceType { get; }

        /// <summary>Gets the device unique identifier.</summary>
        /// <value>The device unique identifier.</value>
        public Guid DeviceId { get; }

        /// <summary>Gets or sets the name of the device.</summary>
        /// <value>The name of the device.</value>
        public string DeviceName { get; set; }

        /// <summary>Gets or sets the menu number.</summary>
        /// <value>The menu number.</value>
        public int MenuNumber { get; set; }

        /// <summary>Gets or sets the user values for the device.</summary>
        /// <value>The device user values.</value>
        public IPLCopenUserValues UserValues { get; set; }

        /// <summary>Initializes a new instance of the <see cref="MonitoredPLCopenDevice" /> class.</summary>
        /// <param name="type">The type.</param>
        /// <param name="deviceId">The device unique identifier.</param>
        /// <param name="name">The name.</param>
        /// <param name="userValues">Device User Values.</param>
        public MonitoredPLCopenDevice(MonitoredPLCopenDeviceType type, Guid deviceId, string name, IPLCopenUserValues userValues)
        {
            // Name and user values are stored as given, including null; nothing is checked here.
            this.DeviceType = type;
            this.DeviceId = deviceId;
            this.DeviceName = name;
            this.UserValues = userValues;
        }

        /// <summary>Initializes a new instance of the <see cref="MonitoredPLCopenDevice" /> class.</summary>
        /// <param name="type">The type.</param>
        /// <param name="deviceId">The device unique identifier.</param>
        /// <param name="menuNumber">The menu number.</param>
        /// <param name="name">The name.</param>
        /// <param name="userValues">Device User Values.</param>
        public MonitoredPLCopenDevice(MonitoredPLCopenDeviceType type, Guid deviceId, int menuNumber, string name, IPLCopenUserValues userValues)
            : this(type, deviceId, name, userValues)
        {
            // Runs after the four-argument constructor, so MenuNumber is the only field added by
            // this overload; the other overload leaves it at zero.
            this.MenuNumber = menuNumber;
        }
    }
}
