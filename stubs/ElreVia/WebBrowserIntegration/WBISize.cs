// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): a size of the browser.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public struct WBISize
    {
        public int Width { get; set; }

        public int Height { get; set; }
    }
}
