// Stand-in for the maker's comms server library: the base of the requests about one cyclic link of a drive.
namespace FenveZa.CommsServer
{
    public abstract class ECMPCyclicLinkRequestBase : ECMPUserRequest
    {
        protected ECMPCyclicLinkRequestBase(int linkId, T_CYCLIC_LINK_LINK_DIRECTION direction)
        {
            LinkId = linkId;
            Direction = direction;
        }

        public int LinkId { get; }

        public T_CYCLIC_LINK_LINK_DIRECTION Direction { get; }
    }
}
