// Stand-in for the host platform: one property of a property tree.
using _3S.ElreVia.PropertyView;

namespace _3S.ElreVia.Host
{
    public class PropertyViewItem : IPropertyViewItem
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public PropertyViewAccess Access { get; set; }

        public PropertyViewType Type { get; set; }

        public object DataObject { get; set; }

        public string Category { get; set; }

        public IPropertyViewObjectWrapper ObjectWrapper { get; set; }

        public IPropertyViewEditorFactory EditorFactory { get; set; }

        public IPropertyViewRendererFactory RendererFactory { get; set; }

        public object Tag { get; set; }
    }
}
