// Stand-in for the host platform: the stages of a file download.
namespace _3S.ElreVia.Core.Online
{
    public enum DownloadProgress
    {
        Idle,
        GetFileInfo,
        Initialize,
        Download,
        Finish
    }
}
