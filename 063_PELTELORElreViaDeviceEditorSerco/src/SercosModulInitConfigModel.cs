/*
 * Builds the column layout of the IDN tree table and manages its IDNNode tree for a TreeTableView.
 * The constructor adds columns in the order that IDNNode's column indices assume. With error
 * columns hidden, Command, Abort, Jump and Next line are left out, so Comment moves from index 9
 * to index 5. Root nodes are registered with the underlying model. Child nodes attach themselves
 * to their parent in the IDNNode constructor, and the model only raises inserted, changed or
 * removed events for them. Adding nodes is wrapped in BeginUpdate and EndUpdate on the view.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;

using _3S.ElreVia.Controls;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    class SercosModulInitConfigModel:AbstractTreeTableModel
    {
        TreeTableView _view;
        /// <summary>
        /// IDNNode reads this flag to treat column 5 as the comment column, so it must match the
        /// column set built in the constructor.
        /// </summary>
        public bool _bHideErrorColumns;

        public SercosModulInitConfigModel(TreeTableView view, bool bHideErrorColumns)
        {
            _bHideErrorColumns = bHideErrorColumns;

            _view = view;

            // The last argument is true for exactly the columns that IDNNode.IsEditable can open:
            // Value, Abort, Jump, Next line and Comment.
            base.UnderlyingModel.AddColumn(strings.TreetableColumnLine, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn(strings.TreetableColumnIDN, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn(strings.TreetableColumnName, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn(strings.TreetableColumnValue, HorizontalAlignment.Right, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            base.UnderlyingModel.AddColumn(strings.TreetableColumnLength, HorizontalAlignment.Right, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            
            if (!bHideErrorColumns)
            {
                base.UnderlyingModel.AddColumn(strings.TreetableColumnCommand, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
                base.UnderlyingModel.AddColumn(strings.TreetableColumnAbort, HorizontalAlignment.Left, MyCheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
                base.UnderlyingModel.AddColumn(strings.TreetableColumnJump, HorizontalAlignment.Left, MyCheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
                base.UnderlyingModel.AddColumn(strings.TreetableColumnNextLine, HorizontalAlignment.Right, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            }
            base.UnderlyingModel.AddColumn(strings.TreetableColumnComment, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            
        }

        public void RaiseChanged(IDNNode node)
        {
            if (node == null)
                throw new System.ArgumentNullException("node");

            // A root node has no parent, so its position is taken from the sentinel that holds the
            // root list.
            int nIndex = (node.Parent != null)
                       ? node.Parent.GetIndex(node)
                       : base.UnderlyingModel.Sentinel.GetIndex(node);

            RaiseChanged(new TreeTableModelEventArgs(node.Parent, nIndex, node));
        }

        public void RemoveNode(IDNNode node)
        {
            if (node == null)
                throw new System.ArgumentNullException("node");
            // Any exception during removal is swallowed, leaving the tree and the view in whatever
            // state they reached.
            try
            {
                // The index must be read before the node is removed, because afterwards GetIndex
                // returns -1.
                int nIndex = (node.Parent != null)
                    ? node.Parent.GetIndex(node)
                    : base.UnderlyingModel.Sentinel.GetIndex(node);

                if (node.Parent != null)
                {
                    IDNNode parent = (IDNNode)node.Parent;

                    parent.RemoveChild(node);

                    RaiseRemoved(new TreeTableModelEventArgs(parent, nIndex, node));
                }
                else base.UnderlyingModel.RemoveRootNode(nIndex);
            }
            catch { }
        }

        public void Invalidate()
        {
            // With no root nodes nothing is raised. Otherwise a structure change is raised for the
            // first root, with a null parent.
            if (base.UnderlyingModel.Sentinel.ChildCount > 0)
            {
                ITreeTableNode node = base.UnderlyingModel.Sentinel.GetChild(0);

                int nIndex = (node.Parent != null)
                    ? node.Parent.GetIndex(node)
                    : base.UnderlyingModel.Sentinel.GetIndex(node);

                RaiseStructureChanged(new TreeTableModelEventArgs(null, nIndex, node));
            }
        }

        public IDNNode AddIDNRootNode(IDNITEM item)
        {
            IDNNode node = null;
            try
            {
                // The finally block makes sure EndUpdate runs even when adding the node throws.
                _view.BeginUpdate();

                // A null parent makes the node a root. Only roots are registered with the
                // underlying model; children linked to a parent are not.
                node = new IDNNode(item, this, null);
                base.UnderlyingModel.AddRootNode(node);
            }
            finally
            {
                _view.EndUpdate();
            }
            return node;
        }

        public void AddIDNChild(IDNITEM item, IDNNode parent)
        {
            try
            {
                _view.BeginUpdate();

                // The constructor has already appended the child to the parent, so GetIndex
                // returns its new last position for the inserted event.
                IDNNode child = new IDNNode(item, this, parent);
                RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(child), child));
            }
            finally
            {
                _view.EndUpdate();
            }
        }


        public void InsertIDNChild(int iIndex, IDNITEM item, IDNNode parent)
        {
            try
            {
                _view.BeginUpdate();

                // The constructor clamps a negative index to 0, and the event index is read back
                // from the parent rather than taken from iIndex.
                IDNNode child = new IDNNode(item, iIndex, this, parent);
                RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(child), child));
            }
            finally
            {
                _view.EndUpdate();
            }
        }

        public TreeTableView View
        {
            get { return _view; }
        }
    }
}
