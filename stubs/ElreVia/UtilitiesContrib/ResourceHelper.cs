// Stand-in for the host platform: loads a bitmap that an assembly embeds (the type's assembly).
using System;
using System.Drawing;

namespace _3S.ElreVia.UtilitiesContrib
{
    public static class ResourceHelper
    {
        /// <summary>The embedded bitmap of that name; the colour of the pixel at the point (unless Point.Empty) becomes transparent.</summary>
        public static Bitmap LoadBitmap(Type type, string stResourceName, Point transparentPixel)
        {
            using (var stream = type.Assembly.GetManifestResourceStream(stResourceName))
            {
                if (stream == null)
                    throw new ArgumentException("No such resource: " + stResourceName, nameof(stResourceName));
                var bitmap = new Bitmap(stream);
                if (transparentPixel != Point.Empty)
                    bitmap.MakeTransparent(bitmap.GetPixel(transparentPixel.X, transparentPixel.Y));
                return bitmap;
            }
        }

        public static Bitmap LoadBitmap(Type type, string stResourceName) => LoadBitmap(type, stResourceName, Point.Empty);
    }
}
