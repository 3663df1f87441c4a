// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): the Value of a page changed.
using System;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public class WBIStatusMessageEventArgs : EventArgs
    {
        public string Value { get; set; }
    }
}
