// Stand-in for the host platform: a model provider that the second property view shows.
namespace _3S.ElreVia.PropertyView2
{
    public interface IPropertyView2Support
    {
    }
}
