// Stand-in for the maker's comms server library: the late-data handler of a received cyclic link.
namespace FenveZa.CommsServer
{
    public class ECMPCyclicLinkRxLateData
    {
        public ECMPCyclicLinkRxLateData(T_CYCLIC_LINK_LATE_DATA_ACTION action, int eventDestination, int eventType)
        {
            Action = action;
            EventDestination = eventDestination;
            EventType = eventType;
        }

        public T_CYCLIC_LINK_LATE_DATA_ACTION Action { get; }

        public int EventDestination { get; }

        public int EventType { get; }
    }
}
