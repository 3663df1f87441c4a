// Stand-in for the host platform: a position in a visualization's source.
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualSourcePosition6
    {
        long Position { get; }
        bool IsSubValueConversion { get; set; }
        void SetTypeNodeId(long lTypeNodeId);
    }
}
