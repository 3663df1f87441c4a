// Stand-in for the maker's comms server library: the one-step/two-step clock mode a drive's sync information reports.
namespace FenveZa.CommsServer
{
    public enum T_SYNC_INFO_ONE_STEP_TWO_STEP
    {
        SYNC_INFO_ONE_STEP = 1,
        SYNC_INFO_TWO_STEP = 2
    }
}
