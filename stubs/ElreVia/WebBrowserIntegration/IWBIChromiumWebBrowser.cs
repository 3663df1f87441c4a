// Stand-in for the host platform: the embedded web browser (Chromium) integration: a browser control shown in a Windows Forms control.
using System.Windows.Forms;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIChromiumWebBrowser : IWBIWebBrowser
    {
        Control Control { get; }
    }
}
