// Stand-in for the host platform: one shown row of the second property view's tree-table view (the stand-in's rows
// of its tree-table view are these too).
using System.Drawing;
using _3S.ElreVia.Controls.Controls;

namespace _3S.ElreVia.PropertyView2
{
    public interface ITreeTableViewNode
    {
        ITreeTableView View { get; }

        TreeTableViewCellValues CellValues { get; }

        Rectangle GetBounds(int nColumnIndex, CellBoundsPortion portion);

        void EndEdit(int nColumnIndex, bool bAccept);
    }
}
