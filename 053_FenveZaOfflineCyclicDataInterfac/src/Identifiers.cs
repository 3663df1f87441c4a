namespace FenveZa.OfflineCyclicDataInterfaces.Python
{
    /// <summary>
    /// A collection of string identifiers used in IEC programming and described here because they are important
    /// identifiers in the product functionality.
    /// </summary>
    public static class Identifiers
    {
        /// <summary>
        /// These strings are matched as given, so changing their spelling or case alters the
        /// identifiers scripts and IEC code rely on.
        /// </summary>
        public static readonly string IN = "Input";
        public static readonly string OUT = "Output";
        public static readonly string DigitalIdent = "Digital";
        public static readonly string AnalogIdent = "Analog";
    }
}
