// Stand-in for the host platform: the embedded web browser (Chromium) integration: the page's address changed.
using System;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public class WBIAddressChangedEventArgs : EventArgs
    {
    }
}
