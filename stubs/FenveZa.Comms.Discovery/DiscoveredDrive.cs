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

        /// <summary>The name the drive answered with.</summary>
        public string DriveName { get; set; }

        /// <summary>The drive's product type (0: the drive family whose derivative tells the model).</summary>
        public int DriveType { get; set; }

        /// <summary>The drive's derivative within its product type.</summary>
        public int Derivative { get; set; }
    }
}
