// Stand-in for the host platform: the second property view's tree-table view (the stand-in's tree-table view is one).
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.PropertyView2
{
    public interface ITreeTableView : IWin32Window
    {
        Font Font { get; }

        Color BackColor { get; }

        Color ForeColor { get; }

        /// <summary>The columns as shown (their alignment).</summary>
        ListView.ColumnHeaderCollection Columns2 { get; }

        /// <summary>The model row of a shown row; null where the row is not one of the second property view's.</summary>
        ITreeTableNode GetModelNode(ITreeTableViewNode node);
    }
}
