// Stand-in for the maker's comms server library: a request frame tunnelled to a device.
namespace FenveZa.CommsServer
{
    public class TunnelFrameRequest
    {
    }
}
