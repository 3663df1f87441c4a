// Stand-in for the host platform: a watched variable of an online application.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineVarRef
    {
    }
}
