// Stand-in for the host platform: the embedded web browser (Chromium) integration: the modifier keys and buttons of an event.
using System;

namespace _3S.ElreVia.WebBrowserIntegration
{
    [Flags]
    public enum WBICefEventFlags
    {
        None = 0
    }
}
