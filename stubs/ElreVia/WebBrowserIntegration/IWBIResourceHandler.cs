// Stand-in for the host platform: the embedded web browser (Chromium) integration: the answer to a request.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIResourceHandler
    {
        bool ProcessRequestAsync(IWBIRequest request, IWBICallback callback);
    }
}
