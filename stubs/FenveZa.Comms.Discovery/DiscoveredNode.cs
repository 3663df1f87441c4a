// Stand-in for the maker's network discovery library: a node that answered on the network.
using FenveZa.CommsServer;

namespace FenveZa.Comms.Discovery
{
    public class DiscoveredNode
    {
        public DiscoveredNode(Protocol protocol, CommsAddress address)
        {
            Protocol = protocol;
            Address = address;
        }

        public Protocol Protocol { get; }

        public CommsAddress Address { get; }
    }
}
