// Stand-in for the host platform: a position in a visualization's source.
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualSourcePosition9
    {
        long Position { get; }
        bool IsSubValue { get; set; }
        bool IsSubValueConversion { get; set; }
        void SetTypeNodeId(long lTypeNodeId);
    }
}
