// Stand-in for the host platform: one version of an element's interface (the visual editor reaches the element through these).
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElem19 : IVisualElem18
    {
        /// <summary>The element (this one or one of its sub-elements) whose description tree holds the node.</summary>
        IVisualElem GetOwningElement(ITypeNode node);
    }
}
