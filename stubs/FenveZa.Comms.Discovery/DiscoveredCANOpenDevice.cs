// Stand-in for the maker's network discovery library: a node that answered as a CANopen device.
using FenveZa.CommsServer;

namespace FenveZa.Comms.Discovery
{
    public class DiscoveredCANOpenDevice : DiscoveredNode
    {
        public DiscoveredCANOpenDevice(Protocol protocol, CommsAddress address) : base(protocol, address)
        {
        }

        /// <summary>The device's identifier (its vendor and product; 0: none set).</summary>
        public uint DeviceIdentifier { get; set; }

        /// <summary>The device's type identifier.</summary>
        public uint DeviceTypeIdentifier { get; set; }
    }
}
