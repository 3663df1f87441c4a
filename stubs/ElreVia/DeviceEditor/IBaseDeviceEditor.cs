// Stand-in for the host platform: an editor of a device's connector, with its pages.

namespace _3S.ElreVia.DeviceEditor
{
    public interface IBaseDeviceEditor
    {
        IEditorPage[] Pages { get; }
    }
}
