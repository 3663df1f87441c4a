// Stand-in for the host platform: the device editor: its editors of the device's connectors, one page each or more.

namespace _3S.ElreVia.DeviceEditor
{
    public interface IDeviceEditorFrame2
    {
        IBaseDeviceEditor[] BaseDeviceEditors { get; }

        /// <summary>The editor view the frame shows.</summary>
        _3S.ElreVia.Core.Views.IEditorView Editor { get; }
    }
}
