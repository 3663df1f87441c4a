// Stand-in for the host platform: the node and item factory of the second property view (installed or not; the stand-in installs none).
namespace _3S.ElreVia.PropertyView2
{
    public interface IPropertyViewNodeItemFactory
    {
    }
}
