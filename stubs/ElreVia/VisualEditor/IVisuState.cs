// Stand-in for the host platform: the drawing state a renderer keeps for its paint commands.
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.VisualEditor
{
    public interface IVisuState
    {
        Pen LineState { get; set; }
        Font FontState { get; set; }
        Brush FontBrush { get; set; }
    }
}
