// Stand-in for the host platform: one version of the DeviceRepository interface.
namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceRepository3 : IDeviceRepository
    {
    }
}
