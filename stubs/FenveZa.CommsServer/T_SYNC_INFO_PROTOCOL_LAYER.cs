// Stand-in for the maker's comms server library: the protocol layer a drive's sync information reports.
namespace FenveZa.CommsServer
{
    public enum T_SYNC_INFO_PROTOCOL_LAYER
    {
        SYNC_INFO_PROTOCOL_LAYER_2 = 2,
        SYNC_INFO_PROTOCOL_LAYER_3 = 3
    }
}
