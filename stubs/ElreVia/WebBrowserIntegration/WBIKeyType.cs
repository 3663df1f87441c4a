// Stand-in for the host platform: the embedded web browser (Chromium) integration: the kind of a key event.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public enum WBIKeyType
    {
        RawKeyDown,
        KeyDown,
        KeyUp,
        Char
    }
}
