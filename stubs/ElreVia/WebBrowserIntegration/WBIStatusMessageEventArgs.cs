// Stand-in for the host platform: the embedded web browser (Chromium) integration: the page shows a status text.
using System;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public class WBIStatusMessageEventArgs : EventArgs
    {
    }
}
