// Stand-in for the host platform: orders the properties a provider shows.
namespace _3S.ElreVia.PropertyView
{
    public interface IPropertyViewComparer
    {
    }
}
