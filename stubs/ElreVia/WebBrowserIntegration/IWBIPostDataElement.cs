// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): one element of the data a request posts.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIPostDataElement
    {
        WBIPostDataElementType Type { get; }

        byte[] Bytes { get; }
    }
}
