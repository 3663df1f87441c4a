// Stand-in for the host platform: a device connection that tells the gateway and address it uses.

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice19 : IOnlineDevice17, IOnlineDevice12
    {
    }
}
