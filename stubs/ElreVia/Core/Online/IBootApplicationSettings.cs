// Stand-in for the host platform: the boot-application settings of an application (when it writes its boot application).
namespace _3S.ElreVia.Core.Online
{
    public interface IBootApplicationSettings
    {
        bool CreateBootApplicationOnDownload { get; }

        bool CreateBootApplicationOnOnlineChange { get; }
    }
}
