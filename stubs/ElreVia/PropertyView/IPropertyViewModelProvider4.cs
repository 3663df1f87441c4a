// Stand-in for the host platform: one version of the PropertyViewModelProvider interface.
namespace _3S.ElreVia.PropertyView
{
    public interface IPropertyViewModelProvider4 : IPropertyViewModelProvider3
    {
    }
}
