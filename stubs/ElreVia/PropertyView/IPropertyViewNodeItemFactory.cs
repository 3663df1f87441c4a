// Stand-in for the host platform: makes the nodes and items of a property tree.
namespace _3S.ElreVia.PropertyView
{
    public interface IPropertyViewNodeItemFactory
    {
        IPropertyViewItem CreatePropertyViewItem();

        IPropertyViewNode CreatePropertyViewNode();
    }
}
