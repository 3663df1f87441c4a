// Stand-in for the host platform: the description of an element as a tree of type nodes.
namespace _3S.ElreVia.VisualElem
{
    public interface ITypeNodeTree
    {
        /// <summary>The top nodes.</summary>
        ITypeNode[] TypeNodes { get; }

        /// <summary>Lets the visitor visit each top node.</summary>
        void Accept(ITypeNodeVisitor visitor);

        /// <summary>The tree takes the nodes of the signature compiled anew.</summary>
        void MergeWithLanguageModel(_3S.ElreVia.Core.LanguageModel.ISignature newRootSign);
    }
}
