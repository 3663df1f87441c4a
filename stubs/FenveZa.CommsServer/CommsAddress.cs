// Stand-in for the maker's comms server library: the address of a device on a comms link.
namespace FenveZa.CommsServer
{
    public class CommsAddress
    {
        /// <summary>The slot of the option module addressed; 0 for the drive itself.</summary>
        public int OptionAddressAsInteger { get; set; }
    }
}
