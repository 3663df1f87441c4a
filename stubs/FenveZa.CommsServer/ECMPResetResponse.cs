// Stand-in for the maker's comms server library: a drive's answer to a reset.
namespace FenveZa.CommsServer
{
    public class ECMPResetResponse : ECMPUserResponse
    {
    }
}
