// Stand-in for the host platform: the device editor's frame as its communication editor sees it.
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.DeviceEditor
{
    public interface IDeviceEditorFrame
    {
        /// <summary>The edited device; writable opens it for modification.</summary>
        IDeviceObject GetDeviceObject(bool bToModify);

        /// <summary>The device editor's view.</summary>
        _3S.ElreVia.Core.Views.IEditorView Editor { get; }
    }
}
