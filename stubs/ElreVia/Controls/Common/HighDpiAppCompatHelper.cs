// Stand-in for the host platform: looks for the Windows high-DPI compatibility issue. The
// stand-in runs on no Windows version that has it.
namespace _3S.ElreVia.Controls.Common
{
    public static class HighDpiAppCompatHelper
    {
        public static void SetupAppCompat(out bool windowsAppCompatIssue)
        {
            windowsAppCompatIssue = false;
        }
    }
}
