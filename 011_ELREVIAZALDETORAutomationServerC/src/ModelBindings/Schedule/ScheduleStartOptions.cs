/*
 * Start options: whether to update on commit, plus an optional start time that is null when none
 * is given.
 */
using System;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Schedule
{
    public class ScheduleStartOptions
    {
        public bool UpdateOnCommit { get; set; }

        public DateTime? ExecutionStartTime { get; set; }
    }
}
