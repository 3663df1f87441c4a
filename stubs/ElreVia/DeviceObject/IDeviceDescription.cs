// Stand-in for the host platform: an installed device description (one version of a device type).
using _3S.ElreVia.Core.Device;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceDescription
    {
        IDeviceIdentification DeviceIdentification { get; }

        IDeviceInfo DeviceInfo { get; }

        IConnectorCollection Connectors { get; }
    }
}
