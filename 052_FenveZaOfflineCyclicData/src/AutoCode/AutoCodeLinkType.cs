namespace FenveZa.OfflineCyclicData.AutoCode
{
    /// <summary>
    /// Link types needed for text generation.
    /// </summary>
    public enum AutoCodeLinkType
    {
        /// <summary>
        /// Selects which global variable list a link is generated into, matching the three flags on
        /// the required-links type.
        /// </summary>
        IO,
        IN,
        OUT
    }
}
