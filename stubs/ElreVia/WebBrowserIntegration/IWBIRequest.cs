// Stand-in for the host platform: the embedded web browser (Chromium) integration: a request of a page.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIRequest
    {
        string Method { get; }

        string Url { get; }

        IWBIPostData PostData { get; }
    }
}
