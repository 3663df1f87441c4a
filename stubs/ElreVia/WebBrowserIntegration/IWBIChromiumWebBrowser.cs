// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): the Chromium browser control: its handlers, scripts and loading.
using System;
using System.Windows.Forms;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIChromiumWebBrowser : IWBIWebBrowser
    {
        Control Control { get; }

        IWBIResourceHandlerFactory ResourceHandlerFactory { get; set; }

        IWBIDisplayHandler DisplayHandler { get; set; }

        IWBIKeyboardHandler KeyboardHandler { get; set; }

        IWBIContextMenuHandler MenuHandler { get; set; }

        IWBIJavascriptObjectRepository JavascriptObjectRepository { get; }

        event EventHandler<WBILoadingStateChangedEventArgs> LoadingStateChanged;

        void Load(string stUrl);

        void ExecuteScriptAsync(string stScript);

        IWBIBrowser GetBrowser();
    }
}
