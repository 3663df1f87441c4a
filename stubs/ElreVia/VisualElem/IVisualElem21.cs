// Stand-in for the host platform: one version of an element's interface (the visual editor reaches the element through these; no member of them is called here).
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElem21 : IVisualElem20
    {
        /// <summary>The element takes the version of the element library given as its own.</summary>
        void UpdateElementVersion(System.Version version);
    }
}
