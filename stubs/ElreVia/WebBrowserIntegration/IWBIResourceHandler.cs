// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): the handler that answers a request.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIResourceHandler
    {
        bool ProcessRequestAsync(IWBIRequest request, IWBICallback callback);
    }
}
