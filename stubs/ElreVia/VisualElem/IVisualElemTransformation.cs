// Stand-in for the host platform: a visual element interface.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElemTransformation
    {
        bool IsRotation { get; }
        void RotatePoint(ref System.Drawing.Point pt);
    }
}
