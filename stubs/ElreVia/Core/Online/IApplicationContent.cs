// Stand-in for the host platform: the content of an application as the controller reports it.

namespace _3S.ElreVia.Core.Online
{
    public interface IApplicationContent
    {
    }
}
