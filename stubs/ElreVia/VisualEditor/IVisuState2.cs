// Stand-in for the host platform: the drawing state that finds installed fonts.
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.VisualEditor
{
    public interface IVisuState2 : IVisuState
    {
        bool FindWindowsMatchingFont(ref string fontName);
    }
}
