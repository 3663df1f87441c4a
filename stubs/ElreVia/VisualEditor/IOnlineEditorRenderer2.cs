// Stand-in for the host platform: the online renderer's control.
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.VisualEditor
{
    public interface IOnlineEditorRenderer2 : IOnlineEditorRenderer
    {
        Control Control { get; }
    }
}
