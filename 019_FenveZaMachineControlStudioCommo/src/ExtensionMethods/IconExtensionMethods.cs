using System;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace FenveZa.MachineControlStudio.Common.ExtensionMethods
{
    /// <summary>
    /// Extension methods for the <see cref="Icon"/> class to add standard functions that you'd 
    /// expect to find on this class. Specifically here the ToImageSource()
    /// </summary>
    public static class IconExtensionMethods
    {
        /// <summary>
        /// Creates an ImageSource from the icon.
        /// A function is needed as:
        /// - bitmap.ImageSource only exists on the server it was created on.
        /// - create from bitmap is no longer supported
        ///
        /// Orginal solution obtained from:
        /// http://stackoverflow.com/questions/6443326/c-sharp-icon-to-wpf-image
        /// </summary>
        /// <param name="icon"></param>
        /// <returns></returns>
        public static ImageSource ToImageSource(this Icon icon)
        {            
            // A null icon gives null instead of throwing.
            if (icon == null)
            {
                return null;
            }

            // Any failure in the conversion is swallowed and returns null, so callers must handle
            // a missing image.
            try
            {
                return Imaging.CreateBitmapSourceFromHIcon(
                    icon.Handle,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }
            catch (Exception)
            {
                return null;
            }                                                 
        }

    }
}
