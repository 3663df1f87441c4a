// Stand-in for the host platform: the device editor's view: the editors of the device's connectors.
namespace _3S.ElreVia.DeviceEditor
{
    public interface IDeviceEditorFrame2
    {
        IBaseDeviceEditor[] BaseDeviceEditors { get; }
    }
}
