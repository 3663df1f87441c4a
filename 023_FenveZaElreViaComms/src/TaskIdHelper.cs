namespace FenveZa.ElreVia.Comms
{
    using System;

    /// <summary>
    /// Helper class for converting a TaskID to a string description.
    /// </summary>
    public class TaskIdHelper
    {
        /// <summary>
        /// Converts the supplied TaskID to it's string equivalent.
        /// </summary>
        /// <param name="taskID">The id of the task.</param>
        /// <returns>A string description of the task.</returns>
        public static string LookupTaskName(TaskIds taskID)
        {
            // Every TaskIds member maps to its own resource string; a new enum member needs a case
            // here, or it falls through to the default and throws.
            switch (taskID)
            {
                case TaskIds.Global:
                    return Strings.ApplicationMonitorResult_LookupTaskName_Global;

                case TaskIds.Position:
                    return Strings.ApplicationMonitorResult_LookupTaskName_Position;

                case TaskIds.Clock0:
                    return Strings.ApplicationMonitorResult_LookupTaskName_Clock_0;

                case TaskIds.Clock1:
                    return Strings.ApplicationMonitorResult_LookupTaskName_Clock_1;

                case TaskIds.Clock2:
                    return Strings.ApplicationMonitorResult_LookupTaskName_Clock_2;

                case TaskIds.Clock3:
                    return Strings.ApplicationMonitorResult_LookupTaskName_Clock_3;

                case TaskIds.UserFreewheeling:
                    return Strings.ApplicationMonitorResult_LookupTaskName_UserFrewheeling;

                case TaskIds.Idle:
                    return Strings.ApplicationMonitorResult_LookupTaskName_Idle;

                // Out-of-range values cast to TaskIds reach this branch rather than returning an
                // empty name.
                default:
                    throw new ArgumentOutOfRangeException("taskID");
            }
        }
    }
}
