// Stand-in for the host platform: what an element list updates.
using System;

namespace _3S.ElreVia.VisualElem
{
    [Flags]
    public enum VisualUpdateFlags
    {
    }
}
