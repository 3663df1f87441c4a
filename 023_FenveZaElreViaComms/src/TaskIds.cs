namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// Locally enumerates the task ids for the device.
    /// </summary>
    /// <remarks>
    /// Used for the task monitor.
    /// </remarks>
    public enum TaskIds
    {
        /// <summary>
        /// The global timing task.
        /// </summary>
        Global = 0,

        /// <summary>
        /// The position timing task.
        /// </summary>
        Position,

        /// <summary>
        /// Clock task 0.
        /// </summary>
        Clock0,

        /// <summary>
        /// Clock task 1.
        /// </summary>
        Clock1,

        /// <summary>
        /// Clock task 2.
        /// </summary>
        Clock2,

        /// <summary>
        /// Clock task 3.
        /// </summary>
        Clock3,

        /// <summary>
        /// User freewheeling task.
        /// </summary>
        UserFreewheeling,

        /// <summary>
        /// Idle task.
        /// </summary>
        Idle
    }
}
