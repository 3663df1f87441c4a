// Stand-in for the host platform: the embedded web browser (Chromium) integration: the callback of a context menu shown by its handler.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIRunContextMenuCallback
    {
        void Cancel();
    }
}
