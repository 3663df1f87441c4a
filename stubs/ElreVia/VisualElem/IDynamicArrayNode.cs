// Stand-in for the host platform: a type node whose elements the user adds (e.g. a table's columns).
namespace _3S.ElreVia.VisualElem
{
    public interface IDynamicArrayNode : ITypeNode
    {
        /// <summary>Appends as many elements, each made from the array's element template.</summary>
        void AddChildren(int nCount);
    }
}
