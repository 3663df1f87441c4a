// Stand-in for the host platform: the embedded web browser (Chromium) integration: a frame of a page.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIFrame
    {
    }
}
