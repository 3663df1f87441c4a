// Stand-in for the host platform: one version of the OnlineApplicationObject interface.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineApplicationObject5 : IOnlineApplicationObject4
    {
        IBootApplicationSettings BootApplicationSettings { get; }

        bool TargetSupportsBootApplicationOnDownload { get; }
    }
}
