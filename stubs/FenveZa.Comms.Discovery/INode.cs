// Stand-in for the maker's network discovery library: a node found on the network, with the
// address of the network interface of this machine that reaches it.
using FenveZa.CommsServer;

namespace FenveZa.Comms.Discovery
{
    public interface INode
    {
        CommsAddress Address { get; }

        /// <summary>The address of this machine's interface that reaches the node.</summary>
        CommsAddress InterfaceAddress { get; }
    }
}
