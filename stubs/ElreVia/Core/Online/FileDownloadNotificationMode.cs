// Stand-in for the host platform: what the device is told about a file download of an application.

namespace _3S.ElreVia.Core.Online
{
    public enum FileDownloadNotificationMode
    {
        Start,
        End,
    }
}
