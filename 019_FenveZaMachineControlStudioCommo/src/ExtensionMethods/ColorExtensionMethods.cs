using System.Drawing;
using System.Windows.Media;

namespace FenveZa.MachineControlStudio.Common.ExtensionMethods
{
    /// <summary>
    /// Extension methods for the <see cref="System.Drawing.Color"/> class to add standard functions that you'd 
    /// expect to find on this class.
    /// </summary>
    public static class ColorExtensionMethods
    {
        /// <summary>
        /// Convert System.Drawing.Color to System.Windows.Media.Color
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static System.Windows.Media.Color ToWindowsMediaColor(this System.Drawing.Color color)
        {
            // All four channels, including alpha, are copied one to one, so transparency is kept.
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
