// Stand-in for the host platform: the font of an XY chart's label (the members the code generation calls).
using System.Drawing;

namespace _3S.ElreVia.VisualElem.XYChart
{
    public interface IXYNamedFontDescription
    {
        string Name { get; }

        int Size { get; }

        FontStyle Style { get; }
    }
}
