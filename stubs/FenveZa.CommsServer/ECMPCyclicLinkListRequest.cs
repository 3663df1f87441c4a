// Stand-in for the maker's comms server library: asks a drive for the list of its cyclic links.
namespace FenveZa.CommsServer
{
    public class ECMPCyclicLinkListRequest : ECMPCyclicLinkRequestBase
    {
        public ECMPCyclicLinkListRequest()
            : base(0, T_CYCLIC_LINK_LINK_DIRECTION.CLLD_FROM)
        {
        }

        public T_CYCLIC_LINK_LIST_TYPE ListType { get; set; }
    }
}
