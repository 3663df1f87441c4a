// Stand-in for the maker's comms server library: what a cyclic-link list request asks for.
namespace FenveZa.CommsServer
{
    public enum T_CYCLIC_LINK_MODE
    {
        CYCLIC_LINK_MODE_LINK_LIST,
        CYCLIC_LINK_MODE_LINK_LIST_MAPPINGS,
    }
}
