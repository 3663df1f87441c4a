// Stand-in for the host platform: makes property tree nodes and items.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.PropertyView;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{2464f36c-faa7-4680-ab6d-44da67ca9035}")]
    public class PropertyViewNodeItemFactory : IPropertyViewNodeItemFactory
    {
        public IPropertyViewItem CreatePropertyViewItem() => new PropertyViewItem();

        public IPropertyViewNode CreatePropertyViewNode() => new PropertyViewNode();
    }
}
