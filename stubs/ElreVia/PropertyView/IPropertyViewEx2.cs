// Stand-in for the host platform: the property view, telling when the user changes properties.
namespace _3S.ElreVia.PropertyView
{
    public interface IPropertyViewEx2 : IPropertyView
    {
        event PropertyViewModelEventHandler ChangedViewProperties;
    }
}
