// Stand-in for the host platform: the access rights of the device's users.

namespace _3S.ElreVia.Core.Online
{
    public interface IDeviceRightsManagement
    {
    }
}
