// Stand-in for the host platform: one version of an element's interface (the visual editor reaches the element through these; no member of them is called here).
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElem23 : IVisualElem22
    {
        /// <summary>The element's sub-elements and theirs, at every depth (a group's elements included).</summary>
        IVisualElemList GetAllSubElements();
    }
}
