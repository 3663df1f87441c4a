// Stand-in for the maker's comms server library: a drive's answer to a cyclic-link request.
using System.Collections.Generic;
using System.Net;

namespace FenveZa.CommsServer
{
    public class ECMPCyclicLinkResponse : ECMPUserResponse
    {
        public ECMPCyclicLinkRequestBase Request { get; set; }

        public T_CYCLIC_LINK_STATUS Status { get; set; }

        /// <summary>What a list request answered: the link list, or a link's mappings.</summary>
        public T_CYCLIC_LINK_MODE Mode { get; set; }

        public IEnumerable<int> RxLinks { get; set; } = new int[0];

        public IEnumerable<int> TxLinks { get; set; } = new int[0];

        public IEnumerable<ECMPCyclicLinkMappingItem> MappingItems { get; set; }

        /// <summary>The mapping item (from 1) that the status concerns; null: the request as a whole.</summary>
        public uint? ErrorIndex { get; set; }

        // The attributes answered (null: not asked for or not known).
        public byte? State { get; set; }

        public byte? LinkDirection { get; set; }

        public bool? Synchronised { get; set; }

        public uint? MotionEngineCycleOffset { get; set; }

        public Time64? SamplePeriod { get; set; }

        public IPAddress TransportAddress { get; set; }

        public int? LinkStatus { get; set; }

        public uint LinkTag { get; set; }

        public Dictionary<T_CYCLIC_LINK_ATTRIBUTE, uint> StatusCounters { get; } = new Dictionary<T_CYCLIC_LINK_ATTRIBUTE, uint>();
    }
}
