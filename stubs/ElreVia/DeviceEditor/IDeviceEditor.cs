// Stand-in for the host platform: a device editor that is itself one page of the device editor.
using System.Drawing;

namespace _3S.ElreVia.DeviceEditor
{
    public interface IDeviceEditor : IBaseDeviceEditor, IEditorPage
    {
        IDeviceEditorFrame DeviceEditorFrame { get; set; }

        /// <summary>True: the device editor shows no generic parameter page beside this one.</summary>
        bool HideGenericEditor { get; }

        Icon Icon { get; }
    }
}
