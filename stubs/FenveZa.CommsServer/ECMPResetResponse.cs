// Stand-in for the maker's comms server library: a device's answer to a reset request.
namespace FenveZa.CommsServer
{
    public class ECMPResetResponse
    {
    }
}
