// Stand-in for the host platform: an application object with its boot-application settings.

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineApplicationObject5 : IOnlineApplicationObject2
    {
        IBootApplicationSettings BootApplicationSettings { get; }
    }
}
