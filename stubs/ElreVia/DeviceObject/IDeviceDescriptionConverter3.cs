// Stand-in for the host platform: IDeviceDescriptionConverter3.

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceDescriptionConverter3 : IDeviceDescriptionConverter2
    {
    }
}
