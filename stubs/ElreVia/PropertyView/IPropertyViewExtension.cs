// Stand-in for the host platform: a plug-in's renderers and editors for property view items the view has none for,
// and wrappers around the view's own.
namespace _3S.ElreVia.PropertyView
{
    public interface IPropertyViewExtension
    {
        /// <summary>A renderer (an ITreeTableViewRenderer) for the item, or null for the view's own.</summary>
        object CreateTreeTableViewRenderer(IPropertyViewItem item);

        void WrapTreeTableViewRenderer(IPropertyViewItem item, ref object renderer);

        bool UseConstantTreeTableViewEditor(IPropertyViewItem item);

        /// <summary>An editor (an ITreeTableViewEditor) for the item, or null for the view's own.</summary>
        object CreateTreeTableViewEditor(IPropertyViewItem item);

        void WrapTreeTableViewEditor(IPropertyViewItem item, bool constantEditor, ref object editor);
    }
}
