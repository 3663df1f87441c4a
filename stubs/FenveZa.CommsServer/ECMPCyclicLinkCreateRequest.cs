// Stand-in for the maker's comms server library: creates a cyclic link on a drive.
using System.Net;

namespace FenveZa.CommsServer
{
    public class ECMPCyclicLinkCreateRequest : ECMPCyclicLinkRequestBase
    {
        public ECMPCyclicLinkCreateRequest(int linkId, T_CYCLIC_LINK_LINK_DIRECTION direction)
            : base(linkId, direction)
        {
        }

        public IPAddress TransportAddress { get; set; }

        public Time64 SamplePeriod { get; set; }

        public uint LinkTag { get; set; }

        public Time64 MotionEngineCycleDelay { get; set; }

        public ECMPCyclicLinkRxTimeout RxTimeoutHandler { get; set; }

        public ECMPCyclicLinkRxLateData RxLateDataHandler { get; set; }
    }
}
