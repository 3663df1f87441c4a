namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen
{
    /// <summary>
    /// NotScheduled is the first member and so the default value; Correct is the only state where
    /// every scheduling criterion holds.
    /// </summary>
    public enum SchedulingState
    {
        // SchedulingState has not been calculated
        NotScheduled,

        // The axes are divided between multiple tasks
        MultipleTasks,

        // The task's cyclic function is called multiple times throughout the cycle
        MultipleCalls,

        // The task is freewheeling at least some of the time
        Freewheeling,

        // The Coordinator Task is not being called from PlcTask
        Invalid,

        // All calulations are done, but the cycle is too fast and was not able to complete in one task cycle
        TooFast,

        // All scheduling criteria are met
        Correct,
    }
}
