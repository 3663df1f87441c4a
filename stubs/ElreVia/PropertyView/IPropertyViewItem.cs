// Stand-in for the host platform: one property as the property view shows it.
namespace _3S.ElreVia.PropertyView
{
    public interface IPropertyViewItem
    {
        string Name { get; set; }

        string Description { get; set; }

        PropertyViewAccess Access { get; set; }

        PropertyViewType Type { get; set; }

        object DataObject { get; set; }

        /// <summary>The category the view groups the property under.</summary>
        string Category { get; set; }

        IPropertyViewObjectWrapper ObjectWrapper { get; set; }

        IPropertyViewEditorFactory EditorFactory { get; set; }

        IPropertyViewRendererFactory RendererFactory { get; set; }

        /// <summary>What the owner of the property keeps with it.</summary>
        object Tag { get; set; }
    }
}
