// Stand-in for the host platform: a type of the visualization that the visual elements use.
using System;

namespace _3S.ElreVia.VisualElem
{
    public enum ModifyPointAction
    {
        EndAndIgnoreKeys,
        ModifyPointPoint1,
        PointAsOffset,
        Rotate,
        RotateAbsolute,
        Size,
        UpdateEnd,
    }
}
