namespace FenveZa.OfflineCyclicData.Utils
{
    /// <summary>
    /// Class to contain monitoring variable names.
    /// </summary>
    public static class MappingIdentifier
    {
        /// <summary>
        /// In channel identifier.
        /// </summary>
        public static readonly string InChannel = "In_Channel";

        /// <summary>
        /// Out channel identifier.
        /// </summary>
        public static readonly string OutChannel = "Out_Channel";

        /// <summary>
        /// Upper 16-bit identifier.
        /// </summary>
        public static readonly string UpperBits = "Upper16";

        /// <summary>
        /// Lower 16-bit identifier.
        /// </summary>
        public static readonly string LowerBits = "Lower16";
    }
}
