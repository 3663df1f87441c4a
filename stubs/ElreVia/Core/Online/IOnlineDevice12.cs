// Stand-in for the host platform: one version of the OnlineDevice interface.

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice12 : IOnlineDevice10
    {
    }
}
