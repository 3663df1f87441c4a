// Stand-in for the host platform: one version of the DeviceController interface.
namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceController3 : IDeviceController
    {
    }
}
