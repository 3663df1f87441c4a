// Stand-in for the host platform: the information the controller gives about its application.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineApplicationInfo
    {
    }
}
