// Stand-in for the maker's network discovery library: a node that answered on the network.
using FenveZa.CommsServer;

namespace FenveZa.Comms.Discovery
{
    public class DiscoveredNode : INode
    {
        public DiscoveredNode(Protocol protocol, CommsAddress address)
        {
            Protocol = protocol;
            Address = address;
        }

        public Protocol Protocol { get; }

        public CommsAddress Address { get; }

        /// <summary>The devices of the network stand-in are on this machine: its loopback interface
        /// reaches them.</summary>
        public CommsAddress InterfaceAddress => CommsAddress.CreateIPAddress("127.0.0.1");
    }
}
