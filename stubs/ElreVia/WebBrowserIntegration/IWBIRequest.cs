// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): a request of a page.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIRequest
    {
        string Method { get; }

        string Url { get; }

        IWBIPostData PostData { get; }
    }
}
