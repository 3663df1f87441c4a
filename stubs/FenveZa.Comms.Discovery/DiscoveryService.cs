// Stand-in for the maker's network discovery library: searches the network stand-in
// (FenveZa.CommsServer's StandInNetwork) for the devices in the range of the settings; the program's
// device data provider names the types of the drives found.
using System.Collections.Generic;
using System.Linq;
using FenveZa.CommsServer;

namespace FenveZa.Comms.Discovery
{
    public class DiscoveryService
    {
        private IDeviceDataProvider _provider;

        /// <summary>The file that classifies the devices found (for their icons).</summary>
        public string DiscoveryFilterFile { get; set; }

        public void SetDeviceDataProvider(IDeviceDataProvider provider) => _provider = provider;

        /// <summary>The devices that answer in the range of the settings.</summary>
        public IList<INetworkScanDevice> Discover(DiscoverySettings settings) => StandInNetwork.Devices
            .Where(d => settings.Covers(d.Address.IpAddress))
            .Select(d => (INetworkScanDevice)NetworkScanDevice.Create(d, NetworkExplorer.Node(d), d.Kind == "Drive" ? _provider?.GetDriveTypeName(d.ProductId, d.DerivativeId) : null))
            .ToList();
    }
}
