// Stand-in for the maker's comms server library: what a drive does with late cyclic data.
namespace FenveZa.CommsServer
{
    public enum T_CYCLIC_LINK_LATE_DATA_ACTION
    {
        TRIP = 0,
        DO_NOT_USE = 1,
        USE = 2,
        NO_HANDLER = 255,
    }
}
