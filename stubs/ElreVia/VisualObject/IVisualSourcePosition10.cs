// Stand-in for the host platform: a position in a visualization's source.
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualSourcePosition10
    {
        long Position { get; }
        bool IsAdditionalElementPosition();
        void SetAdditionalElementPosition(ushort usPosition);
        string PropertyViewNodeId { get; }
    }
}
