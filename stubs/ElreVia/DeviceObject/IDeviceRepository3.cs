// Stand-in for the host platform: one version of the DeviceRepository interface.
using _3S.ElreVia.Core.Device;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceRepository3 : IDeviceRepository
    {
        IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion);
    }
}
