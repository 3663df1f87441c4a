// Stand-in for the host platform: draws the cells of one column of a tree-table view.
using System.Drawing;

namespace _3S.ElreVia.Controls.Controls
{
    public interface ITreeTableViewRenderer
    {
        void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g);

        /// <summary>Where an editor of the cell goes.</summary>
        Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g);

        /// <summary>The width the cell's value needs.</summary>
        int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g);

        /// <summary>The cell as text (what the plain view shows).</summary>
        string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex);
    }
}
