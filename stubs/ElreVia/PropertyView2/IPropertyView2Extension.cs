// Stand-in for the host platform: a plug-in's renderers and editors for the second property view's items, and wrappers
// around the view's own.
using _3S.ElreVia.PropertyView;

namespace _3S.ElreVia.PropertyView2
{
    public interface IPropertyView2Extension
    {
        ITreeTableViewRenderer CreateTreeTableViewRenderer(IPropertyViewItem item);

        void WrapTreeTableViewRenderer(IPropertyViewItem item, ref ITreeTableViewRenderer renderer);

        bool UseConstantTreeTableViewEditor(IPropertyViewItem item);

        ITreeTableViewEditor CreateTreeTableViewEditor(IPropertyViewItem item);

        void WrapTreeTableViewEditor(IPropertyViewItem item, bool constantEditor, ref ITreeTableViewEditor editor);
    }
}
