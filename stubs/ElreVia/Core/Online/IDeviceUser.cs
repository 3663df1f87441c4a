// Stand-in for the host platform: a user of a device.

namespace _3S.ElreVia.Core.Online
{
    public interface IDeviceUser
    {
    }
}
