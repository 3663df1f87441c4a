// Stand-in for the maker's comms server library: the kinds of device an identify request reports.
namespace FenveZa.CommsServer
{
    public enum T_IDENTIFY_CATEGORY
    {
        Unknown,
        Drive,
        /// <summary>An Ethernet I/O module unit (a coupler).</summary>
        EMU,
    }
}
