// Stand-in for the host platform: one version of the OnlineApplication interface.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineApplication7 : IOnlineApplication6
    {
    }
}
