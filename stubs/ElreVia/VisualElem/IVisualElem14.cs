// Stand-in for the host platform: one version of an element's interface (the visual editor reaches the element through these; no member of them is called here).
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElem14 : IVisualElem13
    {
        /// <summary>What each user group may do with the element (empty: no limits).</summary>
        VisuAccessRightGrid UserMgmtAccesRights { get; }
    }
}
