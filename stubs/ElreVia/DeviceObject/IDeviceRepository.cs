// Stand-in for the host platform: the repository of installed device descriptions.

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceRepository
    {
        IDeviceDescription GetDevice(_3S.ElreVia.Core.Device.IDeviceIdentification deviceId);

        IRepositorySource[] Sources { get; }
    }
}
