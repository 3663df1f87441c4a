// Stand-in for the host platform: the embedded web browser (Chromium) integration: a command of the context menu.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public enum WBICefMenuCommand
    {
        NotFound = -1
    }
}
