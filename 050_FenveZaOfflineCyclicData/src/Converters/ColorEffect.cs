namespace FenveZa.OfflineCyclicData.Converters
{
    /// <summary>
    /// Enumerates the known color effect combinations.
    /// </summary>
    public enum ColorEffect
    {
        /// <summary>
        /// No change in color (brightness).
        /// </summary>
        None = 0,

        /// <summary>
        /// Increase lightness of color.
        /// </summary>
        Lighten = 1,

        /// <summary>
        /// Decrease lightness of color.
        /// </summary>
        Darken = 2
    }
}
