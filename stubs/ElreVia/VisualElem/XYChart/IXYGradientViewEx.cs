// Stand-in for the host platform: a gradient of an XY chart (colours as ARGB, with their style colours) (the members the code generation calls).
namespace _3S.ElreVia.VisualElem.XYChart
{
    public interface IXYGradientViewEx
    {
        int Color1 { get; }

        object NamedColor1 { get; }

        int Color2 { get; }

        object NamedColor2 { get; }

        int ColorBrightness { get; }

        object NamedColorBrightness { get; }

        int Angle { get; }

        int CenterX { get; }

        int CenterY { get; }

        int GradientType { get; }

        int UseTwoColors { get; }
    }
}
