// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): the kind of an element of posted data.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public enum WBIPostDataElementType
    {
        Empty,
        Bytes,
        File,
    }
}
