// Stand-in for the host platform: the settings of one axis of a trace diagram.
using System.Drawing;

namespace _3S.ElreVia.VisualElem
{
    public interface IAxisSettings
    {
        Color Color { get; set; }

        string Description { get; set; }

        bool DrawDescription { get; set; }

        bool DrawGrid { get; set; }

        IFontDesc Font { get; }

        Color GridColor { get; set; }

        double MaxVal { get; set; }

        double MinVal { get; set; }

        EAxisScaleMode Mode { get; set; }

        double Range { get; set; }
    }
}
