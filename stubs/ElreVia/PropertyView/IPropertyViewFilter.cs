// Stand-in for the host platform: filters the properties a provider shows.
namespace _3S.ElreVia.PropertyView
{
    public interface IPropertyViewFilter
    {
    }
}
