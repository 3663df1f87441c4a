// Stand-in for the maker's comms server library: what a drive does when a received cyclic link times out.
namespace FenveZa.CommsServer
{
    public enum T_CYCLIC_LINK_TIMEOUT_ACTION
    {
        TRIP = 0,
        CLEAR_OUTPUTS = 2,
        HOLD_LAST_VALUE = 3,
    }
}
