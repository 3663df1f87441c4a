// Stand-in for the maker's comms server library: the status of a comms user.
namespace FenveZa.CommsServer
{
    public enum T_STATUS
    {
        OK,
        CS_SUCCESS = OK,
        Started = OK,
        STATUS_OK = OK,
        SUCCESS = OK,
        STAT_OK = OK,
        COMMS_STATUS_NO_ERROR = OK,
        NOT_STARTED,
        T_STATUS_NOERROR = OK,
        TS_NO_ERROR = OK,
        OPERATING = OK,
    }
}
