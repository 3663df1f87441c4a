using System;

namespace FenveZa.OfflineCyclicData.Controls.Links.ViewModel
{
    /// <summary>
    /// Event arguments for a logical link device.
    /// </summary>
    public class DeviceEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceEventArgs"/> class.
        /// </summary>
        /// <param name="device">The future selected device.</param>
        public DeviceEventArgs(LinkableDeviceBase device)
        {
            // The device is stored as given, with no null check.
            this.Device = device;
        }

        /// <summary>
        /// Gets the item's new selection.
        /// </summary>
        public LinkableDeviceBase Device { get; protected set; }
    }
}
