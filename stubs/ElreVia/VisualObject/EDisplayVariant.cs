// Stand-in for the host platform: the display variants (target, web, ...) a visualization is shown in.
using System;

namespace _3S.ElreVia.VisualObject
{
    [Flags]
    public enum EDisplayVariant
    {
        NoDisplay = 0,
        InternalDisplay = 1,
        TargetDisplay = 2,
        WebDisplay = 4,
        HMIDisplay = 8,
        /// <summary>A web client shown in the HTML5 shell.</summary>
        EDV_ShellHTML5 = 16,
        TargetVisu = TargetDisplay,
        WebVisu = WebDisplay,
    }
}
