// Stand-in for the host platform: where the interface editor reads (or, for a change, opens) the
// hierarchical properties it edits; null when they cannot be had (so for a change).
namespace _3S.ElreVia.VisualObject
{
    public interface IHierarchicalPropertiesProvider
    {
        object GetHierarchicalProperties(bool bToModify);
    }
}
