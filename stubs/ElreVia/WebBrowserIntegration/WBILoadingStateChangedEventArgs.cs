// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): the page started or ended loading.
using System;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public class WBILoadingStateChangedEventArgs : EventArgs
    {
        public bool IsLoading { get; set; }
    }
}
