namespace FenveZa.ElreVia.DriveStatus.Properties
{
    /// <summary>
    /// The part's resources (Resources.resx): the LED images of the status page and its messages.
    /// </summary>
    internal static class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("FenveZa.ElreVia.DriveStatus.Properties.Resources", typeof(Resources).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static System.Drawing.Bitmap Green_ON => (System.Drawing.Bitmap)ResourceManager.GetObject("Green_ON", Culture);

        internal static System.Drawing.Bitmap Green_OFF => (System.Drawing.Bitmap)ResourceManager.GetObject("Green_OFF", Culture);

        internal static System.Drawing.Bitmap Red_ON => (System.Drawing.Bitmap)ResourceManager.GetObject("Red_ON", Culture);

        internal static System.Drawing.Bitmap Red_OFF => (System.Drawing.Bitmap)ResourceManager.GetObject("Red_OFF", Culture);

        internal static string ParameterStatusManager_NoStatusInfo => ResourceManager.GetString("ParameterStatusManager_NoStatusInfo", Culture);
    }
}
