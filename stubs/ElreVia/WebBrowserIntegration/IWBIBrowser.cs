// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): the browser behind a control.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIBrowser
    {
        void CloseBrowser();
    }
}
