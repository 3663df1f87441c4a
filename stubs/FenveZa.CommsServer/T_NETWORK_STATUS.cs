// Stand-in for the maker's comms server library: the network status a drive reports.
namespace FenveZa.CommsServer
{
    public enum T_NETWORK_STATUS
    {
        NETWORK_STATUS_OK,
        NETWORK_STATUS_NOT_FOUND,
        NETWORK_STATUS_BAD_SYNCHRONIZATION,
    }
}
