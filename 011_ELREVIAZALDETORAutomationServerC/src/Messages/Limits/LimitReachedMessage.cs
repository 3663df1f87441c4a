/*
 * Reports which of the PLC, traffic and storage limits were reached, each flag paired with its
 * numeric limit.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.Messages.Limits
{
    public class LimitReachedMessage
    {
        public bool PlcLimitReached { get; set; }

        public bool TrafficLimitReached { get; set; }

        public bool StorageLimitReached { get; set; }

        public long PlcLimit { get; set; }

        public long TrafficLimit { get; set; }

        public long StorageLimit { get; set; }
    }
}
