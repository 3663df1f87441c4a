// Stand-in for the maker's comms server library: the base of the ECMP requests a comms user sends to a drive.
namespace FenveZa.CommsServer
{
    public abstract class ECMPUserRequest
    {
    }
}
