// Stand-in for the host platform: the embedded web browser (Chromium) integration: what a page shows besides its content: address, title, console, status.
using System.Collections.Generic;

namespace _3S.ElreVia.WebBrowserIntegration
{
    /// <summary>
    /// Nine page display callbacks, set through a browser's DisplayHandler; OnTooltipChanged takes
    /// the tooltip text by reference.
    /// </summary>
    public interface IWBIDisplayHandler
    {
        void OnAddressChanged(IWBIWebBrowser chromiumWebBrowser, WBIAddressChangedEventArgs addressChangedArgs);

        bool OnAutoResize(IWBIWebBrowser chromiumWebBrowser, IWBIBrowser browser, WBISize newSize);

        bool OnConsoleMessage(IWBIWebBrowser chromiumWebBrowser, WBIConsoleMessageEventArgs consoleMessageArgs);

        void OnFaviconUrlChange(IWBIWebBrowser chromiumWebBrowser, IWBIBrowser browser, IList<string> urls);

        void OnFullscreenModeChange(IWBIWebBrowser chromiumWebBrowser, IWBIBrowser browser, bool fullscreen);

        void OnLoadingProgressChange(IWBIWebBrowser chromiumWebBrowser, IWBIBrowser browser, double progress);

        void OnStatusMessage(IWBIWebBrowser chromiumWebBrowser, WBIStatusMessageEventArgs statusMessageArgs);

        void OnTitleChanged(IWBIWebBrowser chromiumWebBrowser, WBITitleChangedEventArgs titleChangedArgs);

        bool OnTooltipChanged(IWBIWebBrowser chromiumWebBrowser, ref string text);
    }
}
