// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): ends a context menu that a handler runs itself.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIRunContextMenuCallback
    {
        void Cancel();
    }
}
