// Stand-in for the host platform: the embedded web browser (Chromium) integration: the page's context menu.
namespace _3S.ElreVia.WebBrowserIntegration
{
    /// <summary>
    /// Declares the four context menu callbacks assignable through a browser's MenuHandler
    /// property.
    /// </summary>
    public interface IWBIContextMenuHandler
    {
        void OnBeforeContextMenu(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame, IWBIContextMenuParams parameters, IWBIMenuModel model);

        bool OnContextMenuCommand(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame, IWBIContextMenuParams parameters, WBICefMenuCommand commandId, WBICefEventFlags eventFlags);

        void OnContextMenuDismissed(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame);

        bool RunContextMenu(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame, IWBIContextMenuParams parameters, IWBIMenuModel model, IWBIRunContextMenuCallback callback);
    }
}
