// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): the modifier keys and buttons of an event.
using System;

namespace _3S.ElreVia.WebBrowserIntegration
{
    [Flags]
    public enum WBICefEventFlags
    {
        None = 0,
        CapsLockOn = 1,
        ShiftDown = 2,
        ControlDown = 4,
        AltDown = 8,
    }
}
