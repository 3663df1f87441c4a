namespace FenveZa.OfflineCyclicData.Utils
{
    /// <summary>
    /// Rounding modes
    /// </summary>
    public enum RoundingMode
    {
        /// <summary>
        /// No rounding
        /// </summary>
        None,

        /// <summary>
        /// Round up
        /// </summary>
        Up,

        /// <summary>
        /// Round down
        /// </summary>
        Down
    }
}
