// Stand-in for the host platform: a position in a visualization's source: one in its interface editor (the
// entry's id and the column).
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualSourcePosition11 : IVisualSourcePosition8
    {
        long Position { get; set; }

        bool HierarchicalPropertyEditorPosition { get; set; }

        int HierarchicalPropertyColumnIdx { get; set; }

        long HierarchicalPropertyNodeId { get; set; }
    }
}
