// Stand-in for the host platform: the embedded web browser (Chromium) integration: a message the page's scripts write to the console.
using System;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public class WBIConsoleMessageEventArgs : EventArgs
    {
        public WBIConsoleMessageEventArgs(WBILogSeverity level, string stMessage)
        {
            Level = level;
            Message = stMessage;
        }

        public WBILogSeverity Level { get; }

        public string Message { get; }
    }
}
