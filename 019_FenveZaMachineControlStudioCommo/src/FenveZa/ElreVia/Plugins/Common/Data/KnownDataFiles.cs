namespace FenveZa.ElreVia.Plugins.Common.Data
{
    /// <summary>
    /// The ids of the additional device data files the plug-ins read.
    /// </summary>
    public static class KnownDataFiles
    {
        /// <summary>
        /// The trip captions of a device.
        /// </summary>
        public const string TripData = "Trips";

        /// <summary>
        /// The status parameters of a drive that its status page monitors (036).
        /// </summary>
        public const string StatusParameterData = "StatusParameters";

        /// <summary>
        /// The help page on the cyclic data feature (050's section information tab).
        /// </summary>
        public const string CyclicDataFeatureHelp = "CyclicDataFeatureHelp";
    }
}
