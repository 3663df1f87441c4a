// Stand-in for the host platform: one version of the OnlineApplicationObject interface (an application object with its boot-application settings).
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineApplicationObject5 : IOnlineApplicationObject4
    {
        IBootApplicationSettings BootApplicationSettings { get; }

        bool TargetSupportsBootApplicationOnDownload { get; }
    }
}
