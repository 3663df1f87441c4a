// Stand-in for the host platform: one version of an element's interface (the visual editor reaches the element through these; no member of them is called here).
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElem9 : IVisualElem8
    {
        /// <summary>A frame shows these visualizations, in this order (its references hold one visualization node for each).</summary>
        void SetFrameReferences(string[] visualizations);
    }
}
