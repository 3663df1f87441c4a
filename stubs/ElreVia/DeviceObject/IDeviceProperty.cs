// Stand-in for the host platform: the device property of a device object.

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceProperty : _3S.ElreVia.Core.Objects.IObjectProperty
    {
        _3S.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification { get; }
    }
}
