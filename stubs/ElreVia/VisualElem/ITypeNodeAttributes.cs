// Stand-in for the host platform: the attributes (pragmas) of a node of a type-node tree.
namespace _3S.ElreVia.VisualElem
{
    public interface ITypeNodeAttributes
    {
        bool HasAttribute(string stName);

        /// <summary>The attribute's value; null where the node has no such attribute.</summary>
        string GetAttributeValue(string stName);
    }
}
