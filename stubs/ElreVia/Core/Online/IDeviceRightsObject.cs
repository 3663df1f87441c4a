// Stand-in for the host platform: an object of a device whose access rights are managed.

namespace _3S.ElreVia.Core.Online
{
    public interface IDeviceRightsObject
    {
    }
}
