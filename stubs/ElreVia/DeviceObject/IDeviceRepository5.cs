// Stand-in for the host platform: one version of the DeviceRepository interface: the descriptions
// of one source, removing one.
using _3S.ElreVia.Core.Device;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceRepository5 : IDeviceRepository3
    {
        IDeviceDescription[] GetAllDevices(IRepositorySource source);

        void RemoveDevice(IDeviceIdentification deviceId, IRepositorySource source);

        void RebuildDeviceCache();
    }
}
