// Stand-in for the maker's comms server library: ends the set-up of a drive's cyclic link.
namespace FenveZa.CommsServer
{
    public class ECMPCyclicLinkFinaliseRequest : ECMPCyclicLinkRequestBase
    {
        public ECMPCyclicLinkFinaliseRequest(int linkId, T_CYCLIC_LINK_LINK_DIRECTION direction)
            : base(linkId, direction)
        {
        }
    }
}
