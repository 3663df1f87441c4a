// Stand-in for the host platform: a type of the visual element model (members as the plug-ins call them).
using _3S.ElreVia.VisualElem.XYChart;

namespace _3S.ElreVia.VisualElem
{
    public interface IXYChartPropertiesPacket
    {
        EXYUpdateType UpdateType { get; }

        string VariableUpdate { get; }

        string AutoUpdEnaVariable { get; }

        string MainCursorPosVariable { get; }

        string VariableElement { get; }

        IXYChartPropertiesAxis[] Axes { get; }

        IXYChartPropertiesCurve[] Curves { get; }

        EXYBackgroundType BackgroundType { get; }

        INamedStyleColor BackgroundStyleColor { get; }

        INamedStyleColor BackgroundStyleSecondColor { get; }

        int BackgroundAlphaColor { get; }

        IXYGradientViewEx BackgroundGradient { get; }

        string BackgroundImageID { get; }

        EXYBackgroundImageStyle BackgroundImageStyle { get; }

        bool BackgroundUseImageTranspColor { get; }

        INamedStyleColor BackgroundImageTranspColor { get; }

        ECursorTypes MainCursorType { get; }

        EPenStyle MainCursorLine { get; }

        INamedStyleColor MainCursorStyleColor { get; }

        EPenStyle SecondCursorLine { get; }

        INamedStyleColor SecondCursorStyleColor { get; }

        EGridTypes GridType { get; }

        EPenStyle GridLine { get; }

        INamedStyleColor GridStyleColor { get; }

        EZeroLineTypes ZeroType { get; }

        EPenStyle ZeroLineStyle { get; }

        int ZeroLineWidth { get; }

        INamedStyleColor ZeroStyleColor { get; }
    }
}
