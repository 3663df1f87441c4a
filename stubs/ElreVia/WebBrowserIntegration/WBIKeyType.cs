// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): the kind of a key event.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public enum WBIKeyType
    {
        RawKeyDown,
        KeyDown,
        KeyUp,
        Char,
    }
}
