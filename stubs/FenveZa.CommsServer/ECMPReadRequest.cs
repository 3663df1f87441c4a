// Stand-in for the maker's comms server library: a plain read, which a device answers when it is there.
namespace FenveZa.CommsServer
{
    public class ECMPReadRequest
    {
    }
}
