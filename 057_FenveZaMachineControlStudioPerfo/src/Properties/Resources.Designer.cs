// The part's resources (Resources.resx), read by name: the texts and images that the command, the
// view factory and the view show.
namespace FenveZa.MachineControlStudio.PerformanceMonitor.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("FenveZa.MachineControlStudio.PerformanceMonitor.Properties.Resources", typeof(Resources).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static Icon performance => (Icon)ResourceManager.GetObject("performance", Culture);

        internal static string PerformanceMonitorCommandDescription => ResourceManager.GetString("PerformanceMonitorCommandDescription", Culture);

        internal static string PerformanceMonitorCommandName => ResourceManager.GetString("PerformanceMonitorCommandName", Culture);

        internal static string PerformanceMonitorDescription => ResourceManager.GetString("PerformanceMonitorDescription", Culture);

        internal static Icon Reset => (Icon)ResourceManager.GetObject("Reset", Culture);

        internal static Bitmap StatusAnnotations_Information_16xLG_color => (Bitmap)ResourceManager.GetObject("StatusAnnotations_Information_16xLG_color", Culture);
    }
}
