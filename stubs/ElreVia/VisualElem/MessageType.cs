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
        // The left button's down and up and a move under their two names each (the editor queues the one, reads the other).
        MouseDown = LDown,
        MouseMove = Move,
        MouseUp = LUp,
        Move,
        OnMouseLeave,
        RDown,
        RUp,
    }
}
