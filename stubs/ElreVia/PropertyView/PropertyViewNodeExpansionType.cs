// Stand-in for the host platform: how the property view keeps which nodes of a provider are expanded.
namespace _3S.ElreVia.PropertyView
{
    public enum PropertyViewNodeExpansionType
    {
        Default,
        GlobalPersistent,
    }
}
