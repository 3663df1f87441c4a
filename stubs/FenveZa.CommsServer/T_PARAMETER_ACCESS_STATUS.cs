// Stand-in for the maker's comms server library: the status of a parameter's read or write.
namespace FenveZa.CommsServer
{
    public enum T_PARAMETER_ACCESS_STATUS
    {
        CS_SUCCESS,
        OK = CS_SUCCESS,
        PAS_OK = CS_SUCCESS,
        NOT_OK,
        PAS_DOES_NOT_EXIST,
        PARAMETER_ACCESS_ALL_OK = CS_SUCCESS,
    }
}
