// Stand-in for the maker's comms server library: the status a device answers a request with.
namespace FenveZa.CommsServer
{
    public enum T_RESPONSE_STATUS
    {
        OK,
        CS_SUCCESS = OK,
        Success = OK,
        SUCCESS = OK,
        RESPONSE_STATUS_OK = OK,
        RSP_OK = OK,
        STATUS_OK = OK,
        CS_TIMED_OUT,
        RSP_TIMEOUT = CS_TIMED_OUT,
        RESPONSE_STATUS_FILE_UNABLE_TO_READ_FROM_DISK,
    }
}
