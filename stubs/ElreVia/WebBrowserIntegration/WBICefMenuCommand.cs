// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): a command of a context menu.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public enum WBICefMenuCommand
    {
        NotFound = -1,
        Back = 100,
        Forward = 101,
        Reload = 102,
        StopLoad = 104,
        Copy = 111,
        Paste = 112,
    }
}
