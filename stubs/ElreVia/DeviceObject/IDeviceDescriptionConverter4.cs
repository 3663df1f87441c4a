// Stand-in for the host platform: IDeviceDescriptionConverter4.

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceDescriptionConverter4 : IDeviceDescriptionConverter3
    {
    }
}
