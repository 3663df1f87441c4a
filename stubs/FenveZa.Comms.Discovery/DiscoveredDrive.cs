// Stand-in for the maker's network discovery library: a node that answered as a drive.
using FenveZa.CommsServer;

namespace FenveZa.Comms.Discovery
{
    public class DiscoveredDrive : DiscoveredNode
    {
        public DiscoveredDrive(Protocol protocol, CommsAddress address) : base(protocol, address)
        {
        }

        /// <summary>The id of the option fitted in the drive's factory-fit slot; 0: none.</summary>
        public int FactoryFitOptionID { get; set; }
    }
}
