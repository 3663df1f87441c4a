namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.MonitorObjects
{
    using System;
    using FenveZa.MachineControlStudio.PLCopenAxisMonitoring;

    /// <summary>
    /// Specific MonitoredDevice for MCi Axis devices
    /// </summary>
    /// <seealso cref="MonitoredPLCopenDevice" />
    /// <seealso cref="IMonitoredAxisDevice" />
    public class MonitoredAxisDevice : MonitoredPLCopenDevice, IMonitoredAxisDevice
    {
        /// <summary>Gets or sets the status of the link.</summary>
        /// <value>The status of the link.</value>
        public PLCopenMonitorStatus LinkStatus { get; set; }

        /// <summary>Gets the parent device.</summary>
        /// <value>The parent device.</value>
        public Guid ParentDevice { get;  }

        /// <summary>Gets the project handle.</summary>
        /// <value>The project handle.</value>
        public int ProjectHandle { get;  }

        /// <summary>Initializes a new instance of the <see cref="MonitoredAxisDevice"/> class.</summary>
        /// <param name="type">The type.</param>
        /// <param name="deviceId">The device unique identifier.</param>
        /// <param name="name">The name.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="userValue">The user value.</param>
        /// <param name="handle">The handle.</param>
        public MonitoredAxisDevice(
            MonitoredPLCopenDeviceType type,
            Guid deviceId,
            string name, 
            Guid parent,
            IPLCopenUserValues userValue,
            int handle)
            : base(type, deviceId, name, userValue)
        {
            // A new axis starts with an unset link status until a link-state reading is applied.
            this.LinkStatus = PLCopenMonitorStatus.Unset;
            // ParentDevice is fixed at construction; only LinkStatus can change afterwards.
            this.ParentDevice = parent;
            this.ProjectHandle = handle;
        }
    }
}
