// Stand-in for the host platform: an application as the online manager sees it.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineApplication
    {
        bool IsLoggedIn { get; }
    }
}
