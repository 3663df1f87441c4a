// Stand-in for the host platform: a type node of an elementary type.
namespace _3S.ElreVia.VisualElem
{
    public interface IBasicTypeNode : ITypeNode
    {
        object Value { get; set; }

        /// <summary>Whether the node's value may be an expression (a variable) instead of a constant.</summary>
        bool AcceptsExpression { get; }
    }
}
