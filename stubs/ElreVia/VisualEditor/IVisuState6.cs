// Stand-in for the host platform: the full drawing state of a renderer (fill, text format, corner radii, target fonts, gradient, position).
using System.Drawing;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.VisualEditor
{
    public interface IVisuState6 : IVisuState5
    {
        Brush FillState { get; set; }
        StringFormat FontFormat { get; set; }
        int RadiusStateX { get; set; }
        int RadiusStateY { get; set; }
        IVisualTargetFonts TargetFonts { get; set; }
        IGradientInfo CurrentGradient { get; set; }
        bool bUseGradient { get; set; }
        ushort XPos { get; set; }
        ushort YPos { get; set; }
        ushort XPosPrev { get; set; }
        ushort YPosPrev { get; set; }
    }
}
