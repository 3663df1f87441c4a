// Stand-in for the host platform: the online renderer: the editor's size, its input box and the events it posts to the controller.
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.VisualEditor
{
    public interface IOnlineEditorRenderer : IVisualEditorRenderer
    {
        Size Size { get; }
        Control InputControl { get; set; }
        void PostEvent(uint eventId, uint param1, uint param2, Rectangle rect, byte[] data);
    }
}
