// Stand-in for the maker's comms server library: the delay-measurement method a drive's sync information reports.
namespace FenveZa.CommsServer
{
    public enum T_SYNC_INFO_DELAY_METHOD
    {
        SYNC_INFO_DELAY_METHOD_END_TO_END = 0,
        SYNC_INFO_DELAY_METHOD_PEER_TO_PEER = 1
    }
}
