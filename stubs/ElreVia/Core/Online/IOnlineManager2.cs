// Stand-in for the host platform: one version of the OnlineManager interface.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineManager2 : IOnlineManager
    {
        event BeforeApplicationDownloadEventHandler BeforeApplicationDownload;

        event AfterApplicationDownloadEventHandler AfterApplicationDownload;
    }

    public delegate void BeforeApplicationDownloadEventHandler(object sender, OnlineCancelEventArgs e);

    public delegate void AfterApplicationDownloadEventHandler(object sender, OnlineEventArgs e);
}
