// Stand-in for the host platform: the embedded web browser (Chromium) integration: what an element of posted data holds.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public enum WBIPostDataElementType
    {
        Empty,
        Bytes,
        File
    }
}
