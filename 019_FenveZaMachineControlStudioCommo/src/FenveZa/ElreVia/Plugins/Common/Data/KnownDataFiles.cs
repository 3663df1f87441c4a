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
    }
}
