// Stand-in for the host platform: handler of property changes.
namespace _3S.ElreVia.PropertyView
{
    public delegate void PropertyViewModelEventHandler(object sender, PropertyViewModelEventArgs e);
}
