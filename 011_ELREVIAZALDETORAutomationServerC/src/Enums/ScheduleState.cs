namespace ELREVIA.ZALDETOR.AutomationServerCommon.Enums
{
    /// <summary>
    /// Values are implicit from Active = 0, so a default ScheduleState is Active. Active, Disabled
    /// and Draft describe configuration. The last four describe an execution outcome. Append new
    /// members to keep numbers stable.
    /// </summary>
    public enum ScheduleState
    {
        /// <summary>
        /// The schedule sheme is active and will be executed according to its trigger.
        /// </summary>
        Active,

        /// <summary>
        /// The schedule sheme is disabled and will not be executed according to its trigger.
        /// </summary>
        Disabled,

        /// <summary>
        /// The schedule sheme is in draft state and can be modified.
        /// </summary>
        Draft,

        /// <summary>
        /// The schedule sheme is currently executing.
        /// </summary>
        Executing,

        /// <summary>
        /// The schedule sheme completed its work successfully.
        /// </summary>
        Completed,

        /// <summary>
        /// The schedule sheme completed its work but with warnings.
        /// </summary>
        CompletedWithWarnings,

        /// <summary>
        /// The schedule sheme completed its work and stopped with an error.
        /// </summary>
        Error,
    }
}
