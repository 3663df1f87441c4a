/*
 * One log entry for a PLC in a schedule, holding a log type, a message id and a creation
 * timestamp. LogParameters is typed as object, so any parameter payload can be attached.
 */
using System;
using ELREVIA.ZALDETOR.AutomationServerCommon.Enums;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Schedule
{
    public class SchedulePlcLogModelBinding
    {
        public long Id { get; set; }

        public ScheduleLogType ScheduleLogType { get; set; }

        public string MessageId { get; set; }

        public object LogParameters { get; set; }

        public DateTime CreationTimestamp { get; set; }
    }
}
