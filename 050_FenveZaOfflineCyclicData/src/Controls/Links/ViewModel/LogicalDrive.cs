using System.Collections.Generic;
using System.Linq;
using FenveZa.OfflineCyclicData.Monitoring;
using FenveZa.OfflineCyclicData.ViewModel;

namespace FenveZa.OfflineCyclicData.Controls.Links.ViewModel
{
    /// <summary>
    /// A top-level device (drive or controller) on the link canvas: its fitted Ethernet and the link
    /// devices of its option modules. The drive links through its fitted Ethernet.
    /// </summary>
    public class LogicalDrive : LinkableDeviceBase
    {
        public LogicalDrive(NetworkViewModel network, TopLevelDeviceViewModel drive)
        {
            Network = network;
            Drive = drive;
            if (drive.FittedEthernet != null)
            {
                FittedEthernet = new LogicalLinkDevice(this, drive.FittedEthernet);
            }

            Options = drive.Options.Select(o => new LogicalLinkDevice(this, o)).ToList();
        }

        public NetworkViewModel Network { get; private set; }

        public TopLevelDeviceViewModel Drive { get; private set; }

        public LogicalLinkDevice FittedEthernet { get; private set; }

        public List<LogicalLinkDevice> Options { get; private set; }

        public override LinkDeviceViewModel LinkableDevice
        {
            get { return FittedEthernet?.LinkableDevice; }
        }

        /// <summary>Switches monitoring of the drive and its link devices on or off.</summary>
        public void EnableMonitoring(bool monitor)
        {
            OnlineDevice = monitor && Network != null ? Network.GetMonitor<IDeviceMonitor>(Drive.MetaObject) : null;
            FittedEthernet?.EnableMonitoring(monitor);
            foreach (LogicalLinkDevice option in Options)
            {
                option.EnableMonitoring(monitor);
            }
        }
    }
}
