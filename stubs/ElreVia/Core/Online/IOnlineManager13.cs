// Stand-in for the host platform: one version of the OnlineManager interface.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineManager13 : IOnlineManager11
    {
    }
}
