// Stand-in for the maker's network discovery library: a node that answered as a CANopen device.
using FenveZa.CommsServer;

namespace FenveZa.Comms.Discovery
{
    public class DiscoveredCANOpenDevice : DiscoveredNode
    {
        public DiscoveredCANOpenDevice(Protocol protocol, CommsAddress address) : base(protocol, address)
        {
        }
    }
}
