// Stand-in for the host platform: one version of an element's interface (the visual editor reaches the element through these; no member of them is called here).
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElem17 : IVisualElem16
    {
        /// <summary>The element's type is of the overall type rectangle (resized by its bottom right corner).</summary>
        bool RectangleType { get; }
    }
}
