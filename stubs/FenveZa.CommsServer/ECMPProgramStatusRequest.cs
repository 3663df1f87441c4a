// Stand-in for the maker's comms server library: a request for the state of a device's PLC program.
namespace FenveZa.CommsServer
{
    public class ECMPProgramStatusRequest : ECMPUserRequest
    {
    }
}
