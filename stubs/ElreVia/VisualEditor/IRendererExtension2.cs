// Stand-in for the host platform: a renderer that may draw semi-transparent.
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.VisualEditor
{
    public interface IRendererExtension2 : IRendererExtension
    {
        bool SemiTransparentDrawing { get; }
    }
}
