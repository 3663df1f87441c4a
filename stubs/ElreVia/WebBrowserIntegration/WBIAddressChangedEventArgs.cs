// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): the Address of a page changed.
using System;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public class WBIAddressChangedEventArgs : EventArgs
    {
        public string Address { get; set; }
    }
}
