// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): the page asks for an object of the program by its name.
using System;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public class WBIJavascriptBindingEventArgs : EventArgs
    {
        public string ObjectName { get; set; }

        public IWBIJavascriptObjectRepository ObjectRepository { get; set; }
    }
}
