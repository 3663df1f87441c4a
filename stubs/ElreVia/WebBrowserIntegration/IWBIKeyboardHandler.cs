// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): told of each key before and after the page.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIKeyboardHandler
    {
        bool OnKeyEvent(IWBIWebBrowser browserControl, IWBIBrowser browser, WBIKeyType type, int windowsKeyCode, int nativeKeyCode, WBICefEventFlags modifiers, bool isSystemKey);

        bool OnPreKeyEvent(IWBIWebBrowser browserControl, IWBIBrowser browser, WBIKeyType type, int windowsKeyCode, int nativeKeyCode, WBICefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut);
    }
}
