// Stand-in for the maker's comms server library: a request to a device.
namespace FenveZa.CommsServer
{
    public abstract class ECMPUserRequest
    {
    }
}
