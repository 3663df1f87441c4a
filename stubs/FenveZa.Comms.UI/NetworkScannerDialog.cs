// Stand-in for the maker's comms UI library: the network scanner dialog. It opens no window: shown,
// it scans when it is to start by itself (DiscoveryManager's service, in the range of its settings),
// lets its owner check each device found, writes the list to the error output and answers as the
// user who accepts the devices as they are selected.
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Comms.Discovery;

namespace FenveZa.Comms.UI
{
    public class NetworkScannerDialog : INetworkScannerDialog
    {
        public bool AllowSettingsToBeChanged { get; set; }

        public bool AutoStart { get; set; }

        public DiscoverySettings DiscoverySettings { get; set; }

        public NetworkScannerSelectionMode SelectionMode { get; set; }

        public bool AllowAcceptBeforeDiscoveryEnds { get; set; }

        public bool IgnoreUnreachableDevices { get; set; }

        public string Title { get; set; }

        public NetworkScannerUiMode UiMode { get; set; }

        public System.Windows.Media.ImageSource Icon { get; set; }

        public string SettingsButtonText { get; set; }

        public bool ShowDetailsSection { get; set; }

        public bool AllowAddressConfigAlways { get; set; }

        public event EventHandler<DeviceCheckEventArgs> CheckDevice;

        /// <summary>The user pressed the settings button.</summary>
        public event EventHandler<EditDiscoverySettingsEventArg> OnEditSettings;

        public IList<INetworkScanDevice> TopLevelDiscoveredDevices { get; private set; } = new List<INetworkScanDevice>();

        public IList<INetworkScanDrive> DiscoveredDrives => TopLevelDiscoveredDevices.OfType<INetworkScanDrive>().ToList();

        public IList<INetworkScanCanOpenDevice> DiscoveredCanDevices => TopLevelDiscoveredDevices.OfType<INetworkScanCanOpenDevice>().ToList();

        public bool ShowDialog(IntPtr owner)
        {
            if (AutoStart)
            {
                TopLevelDiscoveredDevices = DiscoveryManager.DiscoveryService.Discover(DiscoverySettings ?? DiscoverySettings.LoadDefaults(null));
                foreach (INetworkScanDevice device in TopLevelDiscoveredDevices)
                    CheckDevice?.Invoke(this, new DeviceCheckEventArgs(device));
            }
            foreach (INetworkScanDevice device in TopLevelDiscoveredDevices)
                Console.Error.WriteLine($"{Title}: [{(device.IsSelected ? "x" : " ")}] {device.Address} {device.DeviceName} {(device as NetworkScanDevice)?.TypeName} {device.StatusText}");
            return true;
        }
    }
}
