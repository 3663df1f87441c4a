using FenveZa.OfflineCyclicData.Monitoring;
using FenveZa.OfflineCyclicData.ViewModel;

namespace FenveZa.OfflineCyclicData.Controls.Links.ViewModel
{
    /// <summary>
    /// A link device (fitted Ethernet or option module) of a drive on the link canvas.
    /// </summary>
    public class LogicalLinkDevice : LinkableDeviceBase
    {
        private readonly LinkDeviceViewModel _linkableDevice;

        public LogicalLinkDevice(LogicalDrive parent, LinkDeviceViewModel linkableDevice)
        {
            Parent = parent;
            _linkableDevice = linkableDevice;
        }

        public LogicalDrive Parent { get; private set; }

        public override LinkDeviceViewModel LinkableDevice
        {
            get { return _linkableDevice; }
        }

        /// <summary>Asks the network for the device's monitor, or lets it go.</summary>
        internal void EnableMonitoring(bool monitor)
        {
            OnlineDevice = monitor ? Parent.Network?.GetMonitor<IDeviceMonitor>(_linkableDevice.MetaObject) : null;
        }
    }
}
