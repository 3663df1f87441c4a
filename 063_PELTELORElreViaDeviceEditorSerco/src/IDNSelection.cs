/*
 * Builds a read-only tree table of IDN items for the Sercos selection dialogs.
 * SercosIDNSelectModel defines seven text columns and wraps each IDNITEM in an IDNSelectNode,
 * either as a root or as a child of an existing node. Each node adds itself to its parent's child
 * list in its constructor, so it is already in the tree when the model raises the insert event
 * with its index. IDNSourceComparer orders nodes by the low 16 bits of the binary IDN, then by the
 * high 16 bits. The two ModuleIDNSelect subclasses attach help topics, and the drive variant sets
 * ReceivePDO from its argument.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	[AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/_serc_edt_slave_general.htm")]
    [AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/Sercos3_slave_parameter.htm")]
    public class SlaveIDNSelect : ModuleIDNSelect
    {
        public SlaveIDNSelect(): base()
        {
        }
    }

    [AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/_serc_edt_module_drive_inoutputs.htm")]
    [AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/Sercos3_module_drive_inoutputs.htm")]
    public class DriveIDNSelect : ModuleIDNSelect
    {
        public DriveIDNSelect(bool bReceivePdo)
        {
            ReceivePDO = bReceivePdo;
        }
    }

    class IDNSourceComparer : IComparer
    {
        #region Implementation of IComparer
        /// <summary>
        /// A null node on either side counts as equal to the other node, even a non-null one. An
        /// object that is not an IDNSelectNode makes the cast throw InvalidCastException.
        /// </summary>
        public int Compare(object x, object y)
        {
            IDNSelectNode node1 = (IDNSelectNode) x;
            IDNSelectNode node2 = (IDNSelectNode) y;

            if (node1 == null || node2 == null)
                return 0;

            uint nBin1 = node1.ItemData.EIDN.Bin;
            uint nBin2 = node2.ItemData.EIDN.Bin;

            // The low word is compared first. For example, 0x00010005 sorts before 0x00000007
            // because 5 < 7, even though its whole value is larger.
            if ((nBin1 & 0xFFFF) < (nBin2 & 0xFFFF))// Low
                return -1;
            if ((nBin1 & 0xFFFF) > (nBin2 & 0xFFFF))
                return 1;

            // This is reached only when the low words match, so the upper 16 bits decide. For
            // example, 0x00010005 sorts before 0x00020005.
            if ((nBin1 & 0xFFFF0000) < (nBin2 & 0xFFFF0000))// High
                return -1;
            if ((nBin1 & 0xFFFF0000) > (nBin2 & 0xFFFF0000))
                return 1;

            return 0;
        }
        #endregion
    }

    class SercosIDNSelectModel: AbstractTreeTableModel
    {
        #region Construction
        /// <summary>
        /// Column order here must match the COLUMN_ constants in IDNSelectNode, because GetValue
        /// maps indices 0 to 6 onto these headers by position.
        /// </summary>
        public SercosIDNSelectModel(TreeTableView view)
        {
            _view = view;

            UnderlyingModel.AddColumn(strings.TreetableColumnIDN, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(strings.TreetableColumnName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(strings.TreetableColumnType, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(strings.TreetableColumnDefault, HorizontalAlignment.Right, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(strings.TreetableColumnMinimum, HorizontalAlignment.Right, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(strings.TreetableColumnMaximum, HorizontalAlignment.Right, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(strings.TreetableColumnUnit, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }
        #endregion

        /// <summary>
        /// A null parent makes the node its own root. BeginUpdate and EndUpdate bracket the
        /// addition, and the finally block ends the update even if AddRootNode throws.
        /// </summary>
        public IDNSelectNode AddIDNRootNode(IDNITEM item)
		{
			IDNSelectNode itemNode = null;
			try
			{
				_view.BeginUpdate();
				itemNode = new IDNSelectNode(item, this, null);
				UnderlyingModel.AddRootNode(itemNode);
			}
			finally
			{
				_view.EndUpdate();
			}
		    return itemNode;
		}

	    /// <summary>
	    /// parent must not be null. The node's constructor has already appended it to parent's
	    /// child list, so GetIndex returns its position, the last one, for the insert event.
	    /// </summary>
	    public void AddIDNChild(IDNITEM item, IDNSelectNode parent)
	    {
            try
            {
                _view.BeginUpdate();
                IDNSelectNode newNode = new IDNSelectNode(item, this, parent);
                RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(newNode), newNode));
            }
            finally
            {
                _view.EndUpdate();
            }
        }

        public TreeTableView View { get { return _view; } }

        TreeTableView _view;

    }

    /// <summary>
    /// Wraps one IDNITEM as a table row. The child list is filled only by the constructors of child
    /// nodes.
    /// </summary>
    class IDNSelectNode: ITreeTableNode
    {
        private IDNITEM _node;
        private SercosIDNSelectModel _model;
        private ArrayList _children = new ArrayList();

        private IDNSelectNode _root;
        private IDNSelectNode _parent;
        public IDNITEM ItemData => _node;

	    const int COLUMN_INDEX = 0;
        const int COLUMN_NAME = 1;
        const int COLUMN_TYPE = 2;
        const int COLUMN_DEFAULT = 3;
        const int COLUMN_MINIMUM = 4;
        const int COLUMN_MAXIMUM = 5;
        const int COLUMN_UNIT = 6;

        public IDNSelectNode(IDNITEM item, SercosIDNSelectModel model, IDNSelectNode parent)
        {
            if (parent == null)
                _root = this;
            else
            {
                ((IDNSelectNode)parent)._children.Add(this);
            }

            _node = item;
            _model = model;
            _parent = parent;
                }

		#region ITreeTableNode
        /// <summary>
        /// Column 0 shows the IDN text, and columns 1 to 6 show the item's string fields. Any other
        /// index throws ArgumentOutOfRangeException.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            ILanguageModelConverter converter1 = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Long);
            switch (nColumnIndex)
            {
            case COLUMN_INDEX:
                return _node.EIDN.ToString();

            case COLUMN_NAME:
                return _node.stName;

            case COLUMN_TYPE:
                return _node.stDataType;

            case COLUMN_DEFAULT:
                return _node.stDefault;

            case COLUMN_MINIMUM:
                return _node.stMinimum;

            case COLUMN_MAXIMUM:
                return _node.stMaximum;

            case COLUMN_UNIT:
                return _node.stDimension;

            default:
                throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren => ChildCount > 0;

	    public int ChildCount => _children.Count;

	    /// <summary>
	    /// IsEditable returns false for every column, and this throws if it is called anyway.
	    /// </summary>
	    public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This cell is read-only.");
        }

		public int GetIndex(ITreeTableNode node)
		{
			return _children.IndexOf(node);
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}
		/// <summary>
		/// An index at or past the end yields null. A negative index is passed on to the list,
		/// which throws.
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			ITreeTableNode node = null;
			if (nIndex < _children.Count)
				node = (ITreeTableNode) _children[nIndex];
	
			return node;
		}

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent => _parent;

		#endregion
    }
}
