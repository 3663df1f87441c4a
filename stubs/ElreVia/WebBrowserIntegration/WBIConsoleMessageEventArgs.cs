// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): a message the page wrote to its console.
using System;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public class WBIConsoleMessageEventArgs : EventArgs
    {
        public WBILogSeverity Level { get; set; }

        public string Message { get; set; }

        public string Source { get; set; }

        public int Line { get; set; }
    }
}
