// Stand-in for the host platform: a renderer that draws antialiased.
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.VisualEditor
{
    public interface IRendererExtension
    {
        bool AntialiasedDrawing { get; }
    }
}
