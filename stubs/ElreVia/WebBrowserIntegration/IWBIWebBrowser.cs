// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): a browser control.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIWebBrowser
    {
    }
}
