// Stand-in for the host platform: the embedded web browser (Chromium) integration: the entries of the context menu.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIMenuModel
    {
    }
}
