// Stand-in for the host platform: one shown row of a tree-table view (a row of its model).
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace _3S.ElreVia.Controls.Controls
{
    public class TreeTableViewNode : PropertyView2.ITreeTableViewNode
    {
        internal TreeTableViewNode(TreeTableView view, ITreeTableNode modelNode, TreeTableViewNode parent)
        {
            View = view;
            ModelNode = modelNode;
            Parent = parent;
        }

        internal ITreeTableNode ModelNode { get; }

        internal ListViewItem Item { get; set; }

        public TreeTableView View { get; }

        /// <summary>Null for a root row.</summary>
        public TreeTableViewNode Parent { get; }

        public bool Selected
        {
            get => Item?.Selected ?? false;
            set
            {
                if (Item != null)
                    Item.Selected = value;
            }
        }

        /// <summary>The model's value of each column.</summary>
        public TreeTableViewCellValues CellValues => _cellValues ?? (_cellValues = new TreeTableViewCellValues(this));

        private TreeTableViewCellValues _cellValues;

        /// <summary>The rows are always expanded.</summary>
        public bool Expanded => true;

        /// <summary>The shown rows below this one.</summary>
        public TreeTableViewNodeCollection Nodes => new TreeTableViewNodeCollection(Enumerable.Range(0, ModelNode.ChildCount).Select(i => View.GetViewNode(ModelNode.GetChild(i))).Where(n => n != null));

        public void Expand()
        {
        }

        /// <summary>The row shown below this one; null for the last.</summary>
        public TreeTableViewNode NextVisibleNode => Item == null || Item.Index + 1 >= Item.ListView.Items.Count ? null : Item.ListView.Items[Item.Index + 1].Tag as TreeTableViewNode;

        public void ExpandAll()
        {
        }

        public void EnsureVisible(int nColumnIndex) => Item?.EnsureVisible();

        public void EnsureVisible() => Item?.EnsureVisible();

        /// <summary>The rows are always expanded.</summary>
        public void Collapse()
        {
        }

        /// <summary>The row's index among its parent's (or the root) rows.</summary>
        public int Index => Parent != null ? Parent.ModelNode.GetIndex(ModelNode) : View.Nodes.IndexOf(this);

        /// <summary>The row gets the focus (and is scrolled into view).</summary>
        public void Focus(VisibilityMode mode)
        {
            Focus(0);
            Item?.EnsureVisible();
        }

        /// <summary>The row (its cell of the column) gets the focus.</summary>
        public void Focus(int nColumnIndex)
        {
            if (Item != null)
                Item.Focused = true;
        }

        /// <summary>Ends the cell's edit; the stand-in's edits end when the editor's BeginEdit returns, so nothing is left open.</summary>
        public void EndEdit(int nColumnIndex, bool bAccept)
        {
        }

        PropertyView2.ITreeTableView PropertyView2.ITreeTableViewNode.View => View;

        Rectangle PropertyView2.ITreeTableViewNode.GetBounds(int nColumnIndex, PropertyView2.CellBoundsPortion portion)
            => GetBounds(nColumnIndex, portion == PropertyView2.CellBoundsPortion.Text ? CellBoundsPortion.Text : CellBoundsPortion.Entire);

        public Rectangle GetBounds(int nColumnIndex, CellBoundsPortion portion)
        {
            if (Item == null || nColumnIndex >= Item.SubItems.Count)
                return Rectangle.Empty;
            return nColumnIndex == 0 ? Item.GetBounds(ItemBoundsPortion.Label) : Item.SubItems[nColumnIndex].Bounds;
        }

        /// <summary>The stand-in's edits end when they begin: no cell is ever being edited.</summary>
        public bool IsEditing(int nColumnIndex) => false;
    }
}
