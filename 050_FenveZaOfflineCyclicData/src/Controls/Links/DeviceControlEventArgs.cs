using FenveZa.OfflineCyclicData.Controls.Links.ViewModel;
using System.Windows;

namespace FenveZa.OfflineCyclicData.Controls.Links
{
    /// <summary>
    /// Provide additionnal information about device drag and drop operations
    /// </summary>
    public class DeviceControlEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceControlEventArgs" /> class.
        /// </summary>
        /// <param name="routedEvent">The routed event identifier for this instance of the <see cref="T:System.Windows.RoutedEventArgs" /> class.</param>
        /// <param name="device" >Device on which drag operation is performed</param>
        public DeviceControlEventArgs(RoutedEvent routedEvent, LinkableDeviceBase device) : base(routedEvent)
        {
            // The device is fixed at construction. Handlers further along the route read it but
            // cannot replace it, because the setter is private.
            LogicalLinkDevice = device;
        }
        /// <summary>
        /// Gets the logical link device.
        /// </summary>
        /// <value>
        /// The logical link device.
        /// </value>
        public LinkableDeviceBase LogicalLinkDevice { get; private set; }
    }
}
