// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): gives the handler of each request.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIResourceHandlerFactory
    {
        IWBIResourceHandler GetResourceHandler(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame, IWBIRequest request);
    }
}
