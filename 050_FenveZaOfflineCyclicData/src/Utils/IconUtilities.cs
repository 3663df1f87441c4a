/*
 * Turns a System.Drawing icon into a WPF image source through a GDI bitmap handle, and separately
 * builds resource paths inside the executing assembly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media;

namespace FenveZa.OfflineCyclicData.Utils
{
    /// <summary>
    /// A util class for manipulating images
    /// </summary>
    static class IconUtilities
    {
        [DllImport("gdi32.dll", SetLastError = true)]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Converts an icon to a WPF image source.
        /// </summary>
        /// <returns></returns>
        public static ImageSource ToImageSource(this Icon icon)
        {
            // GetHbitmap allocates an unmanaged GDI bitmap that the garbage collector never frees.
            IntPtr hBitmap = icon.ToBitmap().GetHbitmap();
            
            // The WPF bitmap copies the pixels, so the handle can be released afterwards.
            ImageSource wpfBitmap = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            if (!DeleteObject(hBitmap))
            {
                // Parameterless Win32Exception reports the last error, which SetLastError makes
                // available.
                throw new Win32Exception();
            }
            
            return wpfBitmap;
        }

        internal static string CreateResourceUriString(string resourceFilename)
        {
            // For "icon.png" this gives "/<assembly name>;component/Resources/icon.png".
            return string.Format("/{0};component/Resources/{1}", Assembly.GetExecutingAssembly().GetName().Name, resourceFilename);
        }
    }
}
