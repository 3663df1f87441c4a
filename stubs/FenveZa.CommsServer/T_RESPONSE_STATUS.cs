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
        RESPONSE_STATUS_TIMEOUT = CS_TIMED_OUT,
        RESPONSE_STATUS_FILE_UNABLE_TO_READ_FROM_DISK,
        RESPONSE_STATUS_FAILED_TO_TRANSMIT,
        RESPONSE_STATUS_UNEXPECTED_RESULT,
        RESPONSE_STATUS_FILE_NOT_OPEN,
        RESPONSE_STATUS_FILE_RESPONSE_ERROR,
        RESPONSE_STATUS_FILE_CLOSE_FAILED,
        RESPONSE_STATUS_FILE_WRITE_FAILED,
        RESPONSE_STATUS_FILE_DELETE_FAILED,
        RESPONSE_STATUS_COMMS_USER_UNRECOGNISED_REQUEST,
    }
}
