// Stand-in for the host platform: the embedded web browser (Chromium) integration: a browser control: its handlers, scripts and pages.
using System;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIWebBrowser
    {
        IWBIResourceHandlerFactory ResourceHandlerFactory { get; set; }

        IWBIDisplayHandler DisplayHandler { get; set; }

        IWBIKeyboardHandler KeyboardHandler { get; set; }

        IWBIContextMenuHandler MenuHandler { get; set; }

        IWBIJavascriptObjectRepository JavascriptObjectRepository { get; }

        /// <summary>The control (or window) the browser is drawn in.</summary>
        object WrappedObject { get; }

        event EventHandler<WBILoadingStateChangedEventArgs> LoadingStateChanged;

        void Load(string url);

        void Reload();

        void ExecuteScriptAsync(string script);

        IWBIBrowser GetBrowser();
    }
}
