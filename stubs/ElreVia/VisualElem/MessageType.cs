// Stand-in for the host platform: a type of the visualization that the visual elements use.
using System;

namespace _3S.ElreVia.VisualElem
{
    public enum MessageType
    {
        CreateInit,
        DoubleClick,
        End,
        LDown,
        LUp,
        MouseDown,
        MouseMove,
        MouseUp,
        Move,
        OnMouseLeave,
        RDown,
        RUp,
    }
}
