// Stand-in for the host platform: one version of an element's interface (the visual editor reaches the element through these; no member of them is called here).
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElem24 : IVisualElem23
    {
        /// <summary>A text the element shows instead of its own until it is reset (an empty text, forced).</summary>
        void SetTemporaryText(string text, bool force);
    }
}
