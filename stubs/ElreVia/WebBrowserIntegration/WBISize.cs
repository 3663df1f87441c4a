// Stand-in for the host platform: the embedded web browser (Chromium) integration: a size the page asks for.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public struct WBISize
    {
    }
}
