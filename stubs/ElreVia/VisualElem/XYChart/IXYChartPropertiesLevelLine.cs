// Stand-in for the host platform: a level line of an XY chart axis (the members the code generation calls).
namespace _3S.ElreVia.VisualElem.XYChart
{
    public interface IXYChartPropertiesLevelLine
    {
        bool LineUseValue { get; }

        double LineValue { get; }

        EPenStyle LineStyle { get; }

        int LineWidth { get; }

        bool LineUseColor { get; }

        INamedStyleColor StyleColor { get; }

        string LabelID { get; }

        int LabelRotation { get; }

        IXYNamedFontDescription LabelFont { get; }

        EXYLvLLabelPosition LabelPosition { get; }
    }
}
