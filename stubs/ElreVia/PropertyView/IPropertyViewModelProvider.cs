// Stand-in for the host platform: a view whose selection the property view shows.
namespace _3S.ElreVia.PropertyView
{
    public interface IPropertyViewModelProvider
    {
        IPropertyViewComparer PropertyComparer { get; }

        IPropertyViewFilter PropertyFilter { get; }

        IPropertyViewNode[] PropertyRootNodes { get; }

        string ProviderName { get; }

        event PropertyViewModelEventHandler ChangedProperties;
    }
}
