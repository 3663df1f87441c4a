// Stand-in for the host platform: edits the cells of one column of a tree-table view.
using System.Windows.Forms;

namespace _3S.ElreVia.Controls.Controls
{
    public interface ITreeTableViewEditor
    {
        /// <summary>The control that edits the cell; null when the cell is not edited.</summary>
        Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete);

        /// <summary>The new value of the cell; null leaves it unchanged.</summary>
        object AcceptEdit(TreeTableViewNode node, Control control);

        bool OneClickEdit(TreeTableViewNode node, int nColumnIndex);
    }
}
