using FenveZa.MachineControlStudio.Native;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace FenveZa.MachineControlStudio.Common.ExtensionMethods
{
    /// <summary>
    /// Extension methods for the <see cref="Bitmap"/> class to add standard functions that you'd 
    /// expect to find on this class.
    /// </summary>
    public static class BitmapExtensionMethods
    {
        /// <summary>
        /// Create an <see cref="Icon"/> object out of a <see cref="Bitmap"/>.
        /// </summary>
        /// <param name="bitmap">The bitmap.</param>
        /// <returns>An icon fromthe bitmap.</returns>
        public static Icon ToIcon(this Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return null;
            }

            // GetHicon creates a new icon handle that must be freed with DestroyIcon.
            IntPtr iconHandle = bitmap.GetHicon();

            if (iconHandle == IntPtr.Zero)
            {
                // could not create a valid HICON
                return null;
            }

            // FromHandle does not take ownership of the handle, so the clone is needed before the
            // handle is destroyed.
            Icon icon = System.Drawing.Icon.FromHandle(iconHandle);

            try
            {
                // We have to clone the icon as the HICON itself is owned
                // by the Bitmap class, hence the finally, to make sure it
                // happens no matter what occurs in the function
                return icon.Clone() as Icon;
            }
            finally
            {
                // Since we created a clone, we can free this up immediately without
                // destroying the returned icon.
                User32.DestroyIcon(iconHandle);

                // We're finished with the icon once the clone has been created
                icon.Dispose();
            }
        }

        /// <summary>
        /// Creates an <see cref="System.Windows.Media.ImageSource"/>.
        /// A function is needed as:
        /// - bitmap.ImageSource only exists on the server it was created on.
        /// - create from bitmap is no longer supported
        ///
        ///
        /// Orginal solution obtained from:
        /// http://stackoverflow.com/questions/6443326/c-sharp-icon-to-wpf-image
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public static System.Windows.Media.ImageSource ToImageSource(this Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return null;
            }
            // GetHbitmap allocates a GDI bitmap that must be freed with DeleteObject, even when
            // the conversion throws.
            IntPtr iconHandle = bitmap.GetHbitmap();

            try
            {                
                // The BitmapSource copies the pixels, which is why the handle can be deleted in
                // the finally block.
                return Imaging.CreateBitmapSourceFromHBitmap(
                    iconHandle,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }
            catch (Exception)
            {
                // Any failure in the conversion is swallowed and returns null.
                return null;
            }
            finally
            {
                Gdi32.DeleteObject(iconHandle);
            }

        }
    }
}
