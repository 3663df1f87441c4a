// Stand-in for the maker's network discovery library: a device in the list of a network scan; a
// drive or CANopen device by what it answered to be.
using System.Collections.Generic;
using System.Linq;
using FenveZa.CommsServer;

namespace FenveZa.Comms.Discovery
{
    public class NetworkScanDevice : INetworkScanDevice
    {
        public CommsAddress Address => CommsDiscoveredNode.Address;

        public DiscoveredNode CommsDiscoveredNode { get; private set; }

        public string DeviceName { get; set; }

        /// <summary>The name of the device's type, as the program's device data provider gives it.</summary>
        public string TypeName { get; private set; }

        public string StatusText { get; set; }

        public string VersionSummaryString { get; private set; }

        public bool IsSelected { get; set; }

        internal static NetworkScanDevice Create(StandInNetwork.Device device, DiscoveredNode node, string typeName)
        {
            NetworkScanDevice found = device.Kind == "Drive" ? new Drive() : node is DiscoveredCANOpenDevice ? new CanOpenDevice() : new NetworkScanDevice();
            found.CommsDiscoveredNode = node;
            found.DeviceName = device.Name;
            found.TypeName = typeName;
            found.VersionSummaryString = (string)device.Entry.Attribute("Version") ?? "fw=V" + device.Firmware;
            return found;
        }

        /// <summary>A drive of the network stand-in: reached directly, no option modules listed.</summary>
        private sealed class Drive : NetworkScanDevice, INetworkScanDrive
        {
            public DiscoveredDrive CommsDiscoveredDrive => (DiscoveredDrive)CommsDiscoveredNode;

            public IEnumerable<INetworkScanOptionModule> OptionModules => Enumerable.Empty<INetworkScanOptionModule>();

            public IEnumerable<INetworkScanSlot> Slots => Enumerable.Empty<INetworkScanSlot>();

            public INode EntryOption => null;
        }

        private sealed class CanOpenDevice : NetworkScanDevice, INetworkScanCanOpenDevice
        {
            public DiscoveredCANOpenDevice CommsDiscoveredCANOpenDevice => (DiscoveredCANOpenDevice)CommsDiscoveredNode;
        }
    }
}
