// Stand-in for the maker's comms server library: the address of a device on a comms link.
namespace FenveZa.CommsServer
{
    public class CommsAddress
    {
    }
}
