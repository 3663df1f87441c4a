// Stand-in for the host platform: the drawing state data a renderer keeps.
using System;

namespace _3S.ElreVia.VisualEditor
{
    public interface IVisuStateData2
    {
        bool AutoFontSizeReduction { get; set; }
    }
}
