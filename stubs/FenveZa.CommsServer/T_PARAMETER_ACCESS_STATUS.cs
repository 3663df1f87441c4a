// Stand-in for the maker's comms server library: the status of a parameter read or write.
namespace FenveZa.CommsServer
{
    public enum T_PARAMETER_ACCESS_STATUS
    {
        CS_SUCCESS,
    }
}
