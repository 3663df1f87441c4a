// Stand-in for the host platform: the drawing state that finds installed fonts with style flags.
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.VisualEditor
{
    public interface IVisuState5 : IVisuState2
    {
        bool FindWindowsMatchingFont(ref string fontName, ushort additionalFontStyle);
    }
}
