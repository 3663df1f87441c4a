// Stand-in for the host platform: a complex input of an element (an input function block configured for it), described by its own type-node tree.
namespace _3S.ElreVia.VisualElem
{
    public interface IComplexInput
    {
        string Name { get; }

        ITypeNodeTree DescriptionTree { get; }

        /// <summary>The function block that implements it.</summary>
        string ImplementationName { get; }
    }
}
