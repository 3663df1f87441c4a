// Stand-in for the host platform: the embedded web browser (Chromium) integration: the page's title changed.
using System;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public class WBITitleChangedEventArgs : EventArgs
    {
    }
}
