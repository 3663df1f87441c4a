// Stand-in for the host platform: a factory of the paint commands the renderers draw (no implementation is installed here).
using System.Drawing;

namespace _3S.ElreVia.VisualEditor
{
    public interface IVisualPaintCommandFactoryEx2
    {
        /// <summary>A command that draws the image pool's bitmap in the boundary, scaled by the factors (floats as bytes).</summary>
        IVisualPaintCommand CreateDrawBitmap(string stBitmapId, Rectangle boundary, uint flags, uint color, byte[] horizontalFactor, byte[] verticalFactor);
    }
}
