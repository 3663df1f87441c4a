// Stand-in for the host platform: the connection to a device.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice
    {
    }
}
