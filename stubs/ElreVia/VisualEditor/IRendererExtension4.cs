// Stand-in for the host platform: a renderer whose antialiasing may be off.
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.VisualEditor
{
    public interface IRendererExtension4
    {
        bool AntialiasingInactive { get; }
    }
}
