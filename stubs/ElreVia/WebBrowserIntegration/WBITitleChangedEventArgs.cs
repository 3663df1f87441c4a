// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): the Title of a page changed.
using System;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public class WBITitleChangedEventArgs : EventArgs
    {
        public string Title { get; set; }
    }
}
