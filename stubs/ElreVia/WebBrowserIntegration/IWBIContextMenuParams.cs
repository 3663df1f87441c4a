// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): where a context menu opens.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIContextMenuParams
    {
    }
}
