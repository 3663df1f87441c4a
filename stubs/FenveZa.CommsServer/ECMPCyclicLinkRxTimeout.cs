// Stand-in for the maker's comms server library: the timeout handler of a received cyclic link.
namespace FenveZa.CommsServer
{
    public class ECMPCyclicLinkRxTimeout
    {
        public ECMPCyclicLinkRxTimeout(T_CYCLIC_LINK_TIMEOUT_ACTION action, uint timeout, int eventDestination, int eventType)
        {
            Action = action;
            Timeout = timeout;
            EventDestination = eventDestination;
            EventType = eventType;
        }

        public T_CYCLIC_LINK_TIMEOUT_ACTION Action { get; }

        public uint Timeout { get; }

        public int EventDestination { get; }

        public int EventType { get; }
    }
}
