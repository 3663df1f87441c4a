namespace FenveZa.OfflineCyclicData.Utils
{
    /// <summary>
    /// Time units
    /// </summary>
    public enum TimeUnit
    {
        /// <summary>
        /// Nanosecond
        /// </summary>
        Nano,

        /// <summary>
        /// Microsecond
        /// </summary>
        Micro,

        /// <summary>
        /// Millisecond
        /// </summary>
        Ms,

        /// <summary>
        /// Second
        /// </summary>
        Sec,

        /// <summary>
        /// Minute
        /// </summary>
        Min
    }
}
