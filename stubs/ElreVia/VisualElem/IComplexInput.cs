// Stand-in for the host platform: a complex input of an element, described by its own type-node tree.
namespace _3S.ElreVia.VisualElem
{
    public interface IComplexInput
    {
        ITypeNodeTree DescriptionTree { get; }
    }
}
