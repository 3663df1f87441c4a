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
    }
}
