// Stand-in for the host platform: the font of a visualization style entry.
using System.Drawing;

namespace _3S.ElreVia.VisualStyles
{
    public interface IVisualizationStyleFont
    {
        string Name { get; }

        int Size { get; }

        FontStyle Style { get; }
    }
}
