// Stand-in for the host platform: visits the nodes of a type-node tree by their kind.
namespace _3S.ElreVia.VisualElem
{
    public interface ITypeNodeVisitor
    {
        void visit(IPointerTypeNode node);

        void visit(IDynamicArrayNode node);

        void visit(IVisualizationNode node);

        void visit(IBasicTypeNode node);

        void visit(IArrayTypeNode node);

        void visit(IStructuredTypeNode node);
    }
}
