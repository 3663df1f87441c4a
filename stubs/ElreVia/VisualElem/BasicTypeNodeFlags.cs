// Stand-in for the host platform: what an elementary member of an element is edited as.
using System;

namespace _3S.ElreVia.VisualElem
{
    [Flags]
    public enum BasicTypeNodeFlags
    {
        None = 0,
        PaintableColor = 1,
        TextList = 2,
        ImagePool = 4
    }
}
