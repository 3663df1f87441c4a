// Stand-in for the maker's comms server library: asks a drive for the mappings of one of its cyclic links.
namespace FenveZa.CommsServer
{
    public class ECMPCyclicLinkGetMappingsRequest : ECMPCyclicLinkRequestBase
    {
        public ECMPCyclicLinkGetMappingsRequest(int linkId, T_CYCLIC_LINK_LINK_DIRECTION direction)
            : base(linkId, direction)
        {
        }

        public int MaxMappings { get; set; }

        public int StartOffset { get; set; }
    }
}
