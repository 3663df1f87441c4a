// Stand-in for the host platform: one version of an element's interface (the visual editor reaches the element through these; no member of them is called here).
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElem20 : IVisualElem19
    {
        /// <summary>How the element is turned; null: not at all.</summary>
        IVisualElemTransformation Transformation { get; }
    }
}
