// Stand-in for the host platform: a node of a type-node tree: a variable of an element's description, with its children (members, array elements).
using System.Collections;

namespace _3S.ElreVia.VisualElem
{
    public interface ITypeNode : IEnumerable
    {
        string Name { get; }

        ITypeNodeType Type { get; }

        ITypeNode Parent { get; }

        ITypeNodeAttributes Attributes { get; }

        /// <summary>The node's id below its parent.</summary>
        long Id { get; }

        /// <summary>The number a position in the element names the node by.</summary>
        long IdNumber { get; }

        /// <summary>The names from the root down to the node, joined by dots.</summary>
        string CompletePath { get; }

        int ChildCount { get; }

        /// <summary>The CRC-32 of the node's path: the id its value is stored under.</summary>
        long CRCIdNumber { get; }

        ITypeNode GetChild(int nIndex);

        void Accept(ITypeNodeVisitor visitor);
    }
}
