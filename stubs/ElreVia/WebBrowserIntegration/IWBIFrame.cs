// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): a frame of a page.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIFrame
    {
    }
}
