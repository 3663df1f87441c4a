// Stand-in for the maker's comms server library: the status a device answers a request with.
namespace FenveZa.CommsServer
{
    public enum T_RESPONSE_STATUS
    {
        OK,
        CS_SUCCESS = OK,
        Success = OK,
        CS_TIMED_OUT,
    }
}
