// Stand-in for the host platform: a device editor that may replace the generic parameter page.
namespace _3S.ElreVia.DeviceEditor
{
    public interface IBaseDeviceEditor2 : IBaseDeviceEditor
    {
        bool HideGenericEditor { get; }
    }
}
