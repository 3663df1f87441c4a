// Stand-in for the maker's comms server library: which links a cyclic-link list request lists.
namespace FenveZa.CommsServer
{
    public enum T_CYCLIC_LINK_LIST_TYPE
    {
        CYCLIC_LINK_LIST_TYPE_PROJECTLINKS,
    }
}
