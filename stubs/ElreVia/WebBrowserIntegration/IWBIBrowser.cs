// Stand-in for the host platform: the embedded web browser (Chromium) integration: the browser behind a control.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIBrowser
    {
        void CloseBrowser();
    }
}
