// Stand-in for the host platform: the embedded web browser (Chromium) integration: where and on what the context menu opens.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIContextMenuParams
    {
    }
}
