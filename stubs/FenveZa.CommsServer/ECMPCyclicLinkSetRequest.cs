// Stand-in for the maker's comms server library: sets the mappings of a drive's cyclic link.
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    public class ECMPCyclicLinkSetRequest : ECMPCyclicLinkRequestBase
    {
        public ECMPCyclicLinkSetRequest(int linkId, T_CYCLIC_LINK_LINK_DIRECTION direction)
            : base(linkId, direction)
        {
        }

        /// <summary>Sets the device's global link status (resets it with 0).</summary>
        public uint? GlobalLinkStatus { get; set; }

        /// <summary>1: the device sets its link status counters back to 0.</summary>
        public byte? ResetLinkStatusCounters { get; set; }

        /// <summary>The link's status bits to clear.</summary>
        public uint? LinkStatus { get; set; }

        public Dictionary<T_CYCLIC_LINK_ATTRIBUTE, uint> StatusCounters { get; set; } = new Dictionary<T_CYCLIC_LINK_ATTRIBUTE, uint>();

        public IEnumerable<ECMPCyclicLinkMappingItem> MappingItems { get; set; } = new ECMPCyclicLinkMappingItem[0];
    }
}
