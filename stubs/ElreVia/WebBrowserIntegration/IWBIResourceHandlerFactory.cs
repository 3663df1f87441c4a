// Stand-in for the host platform: the embedded web browser (Chromium) integration: what answers the page's requests.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIResourceHandlerFactory
    {
        bool HasHandlers { get; }

        IWBIResourceHandler GetResourceHandler(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame, IWBIRequest request);
    }
}
