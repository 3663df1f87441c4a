// Stand-in for the host platform: when an application writes its boot application.

namespace _3S.ElreVia.Core.Online
{
    public interface IBootApplicationSettings
    {
        bool CreateBootApplicationOnDownload { get; }

        bool CreateBootApplicationOnOnlineChange { get; }
    }
}
