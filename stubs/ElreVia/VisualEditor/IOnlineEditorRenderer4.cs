// Stand-in for the host platform: the online renderer that shows a device image.
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.VisualEditor
{
    public interface IOnlineEditorRenderer4 : IOnlineEditorRenderer2
    {
        void OffsetEditControlWhenDeviceImageIsShown(Control editControl, float zoomFactor, bool bSet);
    }
}
