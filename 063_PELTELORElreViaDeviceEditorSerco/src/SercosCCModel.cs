/*
 * Feeds cross-communication entries into a TreeTableView. AddNode creates a root CCNode for each
 * CrossCommunication and a child CCNode for each consumer after the first. The other methods find
 * a node's index, either in its parent or in the root sentinel, and then raise the matching
 * change, removal or structure event. Each node keeps a reference to this model, and while nodes
 * are added the view is wrapped in BeginUpdate/EndUpdate.
 */
using System;
using System.Windows.Forms;
using _3S.ElreVia;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Controls;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	internal class SercosCCModel : AbstractTreeTableModel
	{
		private TreeTableView _view;

        public SercosCCModel(TreeTableView view)
		{
			_view = view;
			// The six columns are added in the order of CCNode's COLUMN_ constants, so reordering
			// them here would put values under the wrong headers.
			this.UnderlyingModel.AddColumn(strings.TreetableCCProducerName, HorizontalAlignment.Left, MyCCLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(strings.TreetableCCIDN, HorizontalAlignment.Left, MyCCLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(strings.TreetableCCName, HorizontalAlignment.Left, MyCCLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(strings.TreetableCCConsumerName, HorizontalAlignment.Right, MyCCLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(strings.TreetableCCIDN, HorizontalAlignment.Right, MyCCLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(strings.TreetableCCName, HorizontalAlignment.Left, MyCCLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		public void RaiseChanged(CCNode node)
		{
			if (node==null) throw new ArgumentNullException("node");
            // Root nodes have no parent, so their index comes from the underlying model's
            // sentinel, and the root is passed as its own parent in the event.
            int nIndex = (node.Parent!=null)?node.Parent.GetIndex(node):this.UnderlyingModel.Sentinel.GetIndex(node);
            CCNode parentNode = (node.Parent != null) ? node.Parent as CCNode : node;
            RaiseChanged(new TreeTableModelEventArgs(parentNode, nIndex, node));
		}

		public void RemoveNode(CCNode node) 
        {
            if (node == null) throw new ArgumentNullException("node");
            try
            {
                // The index is taken before removal, because afterwards GetIndex would no longer
                // find the node.
                int nIndex = (node.Parent != null) ? node.Parent.GetIndex(node) : this.UnderlyingModel.Sentinel.GetIndex(node);
                if (node.Parent != null)
                {
                    CCNode ccRoot = (CCNode)node.Parent;
                    ccRoot.RemoveChild(node);
                    RaiseRemoved(new TreeTableModelEventArgs(ccRoot, nIndex, node));
                }
                else this.UnderlyingModel.RemoveRootNode(nIndex);
            }
            catch { }
        }

        public void Invalidate(CCNode node)
        {
            if (node == null) throw new ArgumentNullException("node");
            int nIndex = (node.Parent != null) ? node.Parent.GetIndex(node) : this.UnderlyingModel.Sentinel.GetIndex(node);
            CCNode parentNode = (node.Parent != null) ? node.Parent as CCNode : node;
            RaiseStructureChanged(new TreeTableModelEventArgs(parentNode, nIndex, node));
        }

        public CCNode AddNode(CrossCommunication item)
        {
            CCNode ccRoot = null;
            try
            {
                // EndUpdate in the finally block pairs with this call even when building the nodes
                // throws.
                this._view.BeginUpdate();

                ccRoot = new CCNode(item, this);

                this.UnderlyingModel.AddRootNode(ccRoot);

                // Consumer 0 is already shown on the root row, so child rows start at index 1.
                // With three consumers, the root shows consumer 0 and two child rows hold
                // consumers 1 and 2.
                if (item.Consumer.Count > 1)
                {
                    for (int i = 1; i < item.Consumer.Count; i++)
                            AddChildNode(ccRoot, item.Consumer[i]);
                }
            }
            finally
            {
                this._view.EndUpdate();
            }
            return ccRoot;
        }

        public void AddChildNode(CCNode parent, CCSetting item)
        {
            try
            {
                this._view.BeginUpdate();

                // The constructor appends the child to parent's list, so the GetIndex call below
                // returns its new last position for the insert event.
                CCNode CCChild = new CCNode(item, this, parent);

                RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(CCChild), CCChild));
            }
            finally
            {
                this._view.EndUpdate();
            }
        }

		/// <summary>Return the TreeTableView assigned to this model</summary>
		public TreeTableView View
		{
			get { return _view; }
		}
    }
}
