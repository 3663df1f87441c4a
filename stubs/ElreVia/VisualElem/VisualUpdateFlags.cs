// Stand-in for the host platform: what an element list updates.
using System;

namespace _3S.ElreVia.VisualElem
{
    [Flags]
    public enum VisualUpdateFlags
    {
        None = 0,
        Region = 1,
        Style = 2,
        Content = 4,
        ResetElementBounds = 8,
        IdleUpdate = 16,
    }
}
