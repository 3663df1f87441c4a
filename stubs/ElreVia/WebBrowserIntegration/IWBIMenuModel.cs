// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): the items of a context menu.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIMenuModel
    {
        bool Clear();
    }
}
