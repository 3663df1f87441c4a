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
        /// <summary>Read or written, the value converted to the parameter's type.</summary>
        PAT_SUCCESS_CONVERTED,
        /// <summary>Read or written, the value clamped to the parameter's range.</summary>
        PAT_SUCCESS_CLAMPED,
        PAT_SUCCESS = CS_SUCCESS,
        PARAMETER_ACCESS_ALL_OK = CS_SUCCESS,
    }
}
