// Stand-in for the host platform: an installed device description.

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceDescription
    {
        _3S.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification { get; }
    }
}
