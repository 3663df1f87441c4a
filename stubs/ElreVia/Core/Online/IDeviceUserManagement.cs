// Stand-in for the host platform: the users and groups of the device.

namespace _3S.ElreVia.Core.Online
{
    public interface IDeviceUserManagement
    {
    }
}
