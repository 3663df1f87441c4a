// Stand-in for the host platform: the embedded web browser (Chromium) integration: keys pressed in the page, before and after the page gets them.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIKeyboardHandler
    {
        bool OnKeyEvent(IWBIWebBrowser browserControl, IWBIBrowser browser, WBIKeyType type, int windowsKeyCode, int nativeKeyCode, WBICefEventFlags modifiers, bool isSystemKey);

        bool OnPreKeyEvent(IWBIWebBrowser browserControl, IWBIBrowser browser, WBIKeyType type, int windowsKeyCode, int nativeKeyCode, WBICefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut);
    }
}
