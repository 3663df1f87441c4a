// Stand-in for the host platform: a plug-in's online side of an application, created for the application object it is initialised with.

namespace _3S.ElreVia.Core.Online
{
    public interface ICustomOnlineApplication : IOnlineApplication
    {
        void Initialize(IOnlineApplicationObject onlineApplicationObject);
    }
}
