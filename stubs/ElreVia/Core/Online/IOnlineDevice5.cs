// Stand-in for the host platform: a device connection with device properties and secure communication.

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice5 : IOnlineDevice3
    {
    }
}
