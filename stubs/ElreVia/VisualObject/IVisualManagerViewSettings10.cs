// Stand-in for the host platform: a visualization object interface.
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualManagerViewSettings10
    {
        bool SemiTransparentDrawingActive { get; }
    }
}
