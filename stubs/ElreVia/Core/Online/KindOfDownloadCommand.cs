// Stand-in for the host platform: the command that downloaded an application.

namespace _3S.ElreVia.Core.Online
{
    public enum KindOfDownloadCommand
    {
        Download,
        UpdateOnlineChange,
        Transfer
    }
}
