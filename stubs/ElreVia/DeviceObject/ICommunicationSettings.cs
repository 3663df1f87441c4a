// Stand-in for the host platform: the gateway and address through which a device is reached.

namespace _3S.ElreVia.DeviceObject
{
    public interface ICommunicationSettings
    {
        System.Guid Gateway { get; set; }

        _3S.ElreVia.Core.Online.IDeviceAddress Address { get; set; }
    }
}
