// Stand-in for the maker's comms server library: a request for attributes of a drive's cyclic link.
using System.Collections.ObjectModel;

namespace FenveZa.CommsServer
{
    public class ECMPCyclicLinkGetRequest : ECMPCyclicLinkRequestBase
    {
        public ECMPCyclicLinkGetRequest(int linkId, T_CYCLIC_LINK_LINK_DIRECTION direction)
            : this(linkId, direction, new Collection<T_CYCLIC_LINK_ATTRIBUTE>())
        {
        }

        public ECMPCyclicLinkGetRequest(int linkId, T_CYCLIC_LINK_LINK_DIRECTION direction, Collection<T_CYCLIC_LINK_ATTRIBUTE> attributes)
            : base(linkId, direction)
        {
            Attributes = attributes;
        }

        public Collection<T_CYCLIC_LINK_ATTRIBUTE> Attributes { get; }
    }
}
