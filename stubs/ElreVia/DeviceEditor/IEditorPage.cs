// Stand-in for the host platform: one page of a device editor.
using System.Windows.Forms;

namespace _3S.ElreVia.DeviceEditor
{
    public interface IEditorPage
    {
        string PageName { get; }

        /// <summary>The control the device editor shows on the page's tab.</summary>
        Control Control { get; }
    }
}
