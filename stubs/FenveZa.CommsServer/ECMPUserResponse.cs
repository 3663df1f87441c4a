// Stand-in for the maker's comms server library: a device's answer to a request.
namespace FenveZa.CommsServer
{
    public abstract class ECMPUserResponse
    {
    }
}
