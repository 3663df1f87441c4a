// Stand-in for the host platform: the model a tree-table view shows: its columns and its rows
// below the invisible root row (the sentinel).
using System.Windows.Forms;

namespace _3S.ElreVia.Controls.Controls
{
    public interface ITreeTableModel
    {
        int ColumnCount { get; }

        string GetColumnName(int nColumnIndex);

        HorizontalAlignment GetColumnAlignment(int nColumnIndex);

        ITreeTableViewRenderer GetRenderer(int nColumnIndex);

        ITreeTableViewEditor GetEditor(int nColumnIndex);

        ITreeTableNode Sentinel { get; }

        void RaiseChanged(TreeTableModelEventArgs e);

        event TreeTableModelEventHandler Changed;

        event TreeTableModelEventHandler Inserted;

        event TreeTableModelEventHandler Removed;

        event TreeTableModelEventHandler StructureChanged;
    }
}
