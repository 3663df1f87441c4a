// Stand-in for the host platform: the base of a part's own tree-table model; it passes everything
// to the default model it wraps (UnderlyingModel), whose events are its own.
using System.Collections;
using System.Windows.Forms;

namespace _3S.ElreVia.Controls.Controls
{
    public abstract class AbstractTreeTableModel : ITreeTableModel
    {
        protected AbstractTreeTableModel()
        {
            UnderlyingModel = new DefaultTreeTableModel();
        }

        public DefaultTreeTableModel UnderlyingModel { get; }

        public event TreeTableModelEventHandler Changed
        {
            add => UnderlyingModel.Changed += value;
            remove => UnderlyingModel.Changed -= value;
        }

        public event TreeTableModelEventHandler Inserted
        {
            add => UnderlyingModel.Inserted += value;
            remove => UnderlyingModel.Inserted -= value;
        }

        public event TreeTableModelEventHandler Removed
        {
            add => UnderlyingModel.Removed += value;
            remove => UnderlyingModel.Removed -= value;
        }

        public event TreeTableModelEventHandler StructureChanged
        {
            add => UnderlyingModel.StructureChanged += value;
            remove => UnderlyingModel.StructureChanged -= value;
        }

        public int ColumnCount => UnderlyingModel.ColumnCount;

        public ITreeTableNode Sentinel => UnderlyingModel.Sentinel;

        public string GetColumnName(int nColumnIndex) => UnderlyingModel.GetColumnName(nColumnIndex);

        public HorizontalAlignment GetColumnAlignment(int nColumnIndex) => UnderlyingModel.GetColumnAlignment(nColumnIndex);

        public ITreeTableViewRenderer GetRenderer(int nColumnIndex) => UnderlyingModel.GetRenderer(nColumnIndex);

        public ITreeTableViewEditor GetEditor(int nColumnIndex) => UnderlyingModel.GetEditor(nColumnIndex);

        public void Sort(ITreeTableNode node, bool bRecursive, IComparer comparer) => UnderlyingModel.Sort(node, bRecursive, comparer);

        public void RaiseChanged(TreeTableModelEventArgs e) => UnderlyingModel.RaiseChanged(e);

        public void RaiseInserted(TreeTableModelEventArgs e) => UnderlyingModel.RaiseInserted(e);

        public void RaiseRemoved(TreeTableModelEventArgs e) => UnderlyingModel.RaiseRemoved(e);

        public void RaiseStructureChanged(TreeTableModelEventArgs e) => UnderlyingModel.RaiseStructureChanged(e);
    }
}
