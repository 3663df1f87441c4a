// Stand-in for the host platform: a group of a device's users.

namespace _3S.ElreVia.Core.Online
{
    public interface IDeviceGroup
    {
    }
}
