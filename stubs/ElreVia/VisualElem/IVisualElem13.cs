// Stand-in for the host platform: one version of an element's interface: a nested element.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElem13 : IVisualElem12
    {
        /// <summary>The group the element is nested in; null: none.</summary>
        IVisualElem NestedElementParent { get; }
        /// <summary>The element's rectangle; bAbsolute: in the visualization's coordinates (a nested element's with its groups').</summary>
        void GetRect(ref System.Drawing.Rectangle rect, bool bOriginal, bool bNormalize, bool bAbsolute);
        /// <summary>The group holds these elements (each knows the group as its parent; one it held before and no longer
        /// holds has no parent); null: none.</summary>
        void SetNestedElements(IVisualElem[] nestedElements);
    }
}
