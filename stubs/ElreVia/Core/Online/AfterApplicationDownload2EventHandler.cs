// Stand-in for the host platform: the handler of the event raised after an application download.
namespace _3S.ElreVia.Core.Online
{
    public delegate void AfterApplicationDownload2EventHandler(object sender, OnlineEventArgs e);
}
