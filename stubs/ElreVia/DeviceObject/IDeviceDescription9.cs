// Stand-in for the host platform: an installed device description, in the version that callers
// list the repository's descriptions through.
namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceDescription9 : IDeviceDescription
    {
    }
}
