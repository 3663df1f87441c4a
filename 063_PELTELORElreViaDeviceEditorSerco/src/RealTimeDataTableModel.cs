using _3S.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// Class to handle an item of the tree in the Real-Time dialog. Helper class of <see cref="RealTimeDataModel"/>.
    /// </summary>
    public class RealTimeDataNode : ITreeTableNode
    {
        /// <summary>
        /// Parent node
        /// </summary>
        private RealTimeDataNode _parent;
        /// <summary>
        /// Model
        /// </summary>
        private RealTimeDataModel _model;
        /// <summary>
        /// data object of node
        /// </summary>
        private RealTimeDataItem _item;
        /// <summary>
        /// configuration object behind the node
        /// </summary>
        private object _dataobject;

        #region Column indices

        /// <summary>
        /// Name of the DT
        /// </summary>
        public const int COLUMN_NAME = 0;
        /// <summary>
        /// number of Channels
        /// </summary>
        public const int COLUMN_NUMBERCHANNELS = 1;
        /// <summary>
        /// size of a channel
        /// </summary>
        public const int COLUMN_CHANNELWIDTH = 2;
        /// <summary>
        /// Data type
        /// </summary>
        public const int COLUMN_TYPE = 3;
        /// <summary>
        /// IDN of a Parameter
        /// </summary>
        public const int COLUMN_IDN = 4;
        #endregion
		
        /// <summary>
        /// data object of node
        /// </summary>
        public RealTimeDataItem ItemData
        {
            get
            {
                return _item;
            }
        }
		#region ITreeTableNode Interface ---------------------------------------

		/// <summary>
		/// Children Nodes
		/// </summary>
        private System.Collections.ArrayList _children = new System.Collections.ArrayList();


        /// <summary>
        /// Construktor
        /// </summary>
        /// <param name="item">data object</param>
        /// <param name="model">Model</param>
        /// <param name="parent">Parent node</param>
        /// <param name="dataobject">configuration object behind the node</param>
        public RealTimeDataNode(RealTimeDataItem item, RealTimeDataModel model, RealTimeDataNode parent, object dataobject)
		{
			// When a parent is given, the node adds itself to that parent's children. Children
			// therefore appear in the order they are constructed.
			_parent = parent;
			_model  = model;
            _item = item;
            _dataobject = dataobject;
            
            
            // fill this node in its parent's list of children
            if(parent != null)
                parent._children.Add(this);
		}
        
        /// <summary>
		/// Number of children of this node, 0 if there are none
		/// </summary>
		public int ChildCount
		{
			get { return _children.Count; }
		}

		/// <summary>
		/// Return child node at the specified index
		/// </summary>
		/// <param name="nIndex">Index to get child</param>
		/// <returns>Child or null if index is wrong</returns>
		public ITreeTableNode GetChild(int nIndex)
		{
            // A negative index is not caught here, and ArrayList would throw for it. Only an index
            // at or above the count returns null.
            if (nIndex < _children.Count)
                return (ITreeTableNode) _children[nIndex];

            return null;
		}

		/// <summary>
		/// Get Index of the specified child node
		/// </summary>
		/// <param name="node">Child node</param>
		/// <returns>Index of node or -1</returns>
		public int GetIndex(ITreeTableNode node)
		{
			return _children.IndexOf(node);
		}

		/// <summary>
		/// Get value of column with specified index
		/// </summary>
		/// <param name="nColumnIndex">Index of column</param>
		/// <returns>Value of column,  maybe a string, but may also be a composite Object</returns>
		public object GetValue(int nColumnIndex)
		{
            switch (nColumnIndex)
			{
				case COLUMN_NAME:
					return _item.stName;
				case COLUMN_NUMBERCHANNELS:
                    // Channel count and width are shown only when the item is checked and
                    // iSelectedChannel is a valid index into liChannelSizes; otherwise the cell is
                    // empty. An unchecked item therefore hides its layout but keeps its selection.
                    if (_item.liChannelSizes.Count > 0 && _item.iSelectedChannel >= 0 && _item.iSelectedChannel < _item.liChannelSizes.Count && _item.bIsChecked)
                    {
                        //return number of channels
                        int i = 0;
                        System.Collections.Generic.Dictionary<int, string> dicChannels = new System.Collections.Generic.Dictionary<int, string>();
                        foreach (RealTimeDataChannelSize size in _item.liChannelSizes)
                        {
                            // With more than one layout, each entry shows "count / width" so the
                            // choices can be told apart, for example "4 / 16". With a single
                            // layout only the count is shown. The keys run from 0 in list order,
                            // so each dropdown position matches its index in liChannelSizes.
                            if (_item.liChannelSizes.Count > 1)
                                dicChannels.Add(i++, size.uiChannelNbr.ToString() + " / " + size.uiChannelWidth.ToString());
                            else
                                dicChannels.Add(i++, size.uiChannelNbr.ToString());
                        }
                        // iSelectedChannel is passed as the current selection. It is valid here
                        // because of the range check above.
                        return new FixedChoiceCellTreeTableViewCellData(_item.iSelectedChannel, dicChannels.Values);

                    }
                    return string.Empty;
				case COLUMN_CHANNELWIDTH:
                    if (_item.liChannelSizes.Count > 0 && _item.iSelectedChannel >= 0 && _item.iSelectedChannel < _item.liChannelSizes.Count && _item.bIsChecked)
                    {
                        //return size of channel
                        return _item.liChannelSizes[_item.iSelectedChannel].uiChannelWidth.ToString();
                    }
                    return string.Empty;
                case COLUMN_TYPE:
                    // Unlike the two columns above, the type column ignores the check state, so an
                    // unchecked item still shows the type derived from its selected width. It
                    // falls back to stType only when there is no valid selection.
                    if (_item.liChannelSizes.Count > 0 && _item.iSelectedChannel >= 0 && _item.iSelectedChannel < _item.liChannelSizes.Count)
                    {
                        //return datatype of channel size
                        return Sercos3ConfigHelper.GetFunctionDataType(_item.liChannelSizes[_item.iSelectedChannel].uiChannelWidth);
                    }
                    return _item.stType;
                case COLUMN_IDN:
                    // The IDN is shown only for IDN groups. Every other case, including an unknown
                    // column, returns an empty string.
                    if (_item.bIsGroup)
                        return _item.eidn.ToString();
                    break;
			}
			return string.Empty;
		}

		/// <summary>
		/// Return true if node has children
		/// </summary>
		public bool HasChildren
		{
			get
			{
				return ChildCount > 0;
			}
		}

		/// <summary>
		/// Return true if node is editable in specified column
		/// </summary>
		/// <param name="nColumnIndex">Index of column</param>
		public bool IsEditable(int nColumnIndex)
		{
			// Only a checkable item can be edited in the name column; the edit toggles its check
			// state. The channel count is editable only when there is more than one layout to
			// choose from.
			if(nColumnIndex == RealTimeDataNode.COLUMN_NAME && _item.bGroupIsCheckable)
				return true;
            if (nColumnIndex == RealTimeDataNode.COLUMN_NUMBERCHANNELS && _item.liChannelSizes.Count > 1)
                return true;
            return false;
        }

		/// <summary>
		/// Return Parent node
		/// </summary>
		public ITreeTableNode Parent
		{
			get { return _parent; }
		}
        
        /// <summary>
		/// Set value of column with specified index
		/// </summary>
		/// <param name="nColumnIndex">Index of column</param>
		/// <param name="value">New value of column, has to be of type of the column, may also be a composite Object</param>
		public void SetValue(int nColumnIndex, object value)
		{
            bool bChanged = false;
            if (nColumnIndex == COLUMN_NAME && _item.bGroupIsCheckable)
            {
                // Any edit of the name column toggles the check state, whatever value is passed
                // in, so each call flips it once. The configuration objects below are written from
                // the new state.
                _item.bIsChecked = !_item.bIsChecked;

                //remember check state in group
                if (_dataobject is FunctionGroupIoMonitoring)
                {
                    (_dataobject as FunctionGroupIoMonitoring).bEnabled = _item.bIsChecked;
                }
                
                // One node can hit several of these type checks at once if its configuration
                // object derives from more than one of the types, so the checks are separate ifs
                // rather than else-ifs.
                if (_dataobject is FunctionGroupData)
                {
                    FunctionGroupData FGData = _dataobject as FunctionGroupData;
                    if (_item.bIsChecked)
                    {
                        //restitute channel size
                        FGData.uiChannelNbr = FGData.uiChannelNbrDefault;
                        FGData.uiChannelWidth = FGData.uiChannelWidthDefault;
                        //and channel number: the layout entry that holds the defaults is selected; with
                        //none (e.g. the one entry of a group loaded unchecked, 0 x 0) the selected entry
                        //takes the defaults
                        int iDefault = _item.liChannelSizes.FindIndex(s => s.uiChannelNbr == FGData.uiChannelNbrDefault && s.uiChannelWidth == FGData.uiChannelWidthDefault);
                        if (iDefault >= 0)
                            _item.iSelectedChannel = iDefault;
                        else
                        {
                            _item.liChannelSizes[_item.iSelectedChannel].uiChannelNbr = FGData.uiChannelNbrDefault;
                            _item.liChannelSizes[_item.iSelectedChannel].uiChannelWidth = FGData.uiChannelWidthDefault;
                        }
                    }
                    else
                    {
                        // Unchecking clears count and width to 0 in the configuration, while the
                        // item's channel size list is left untouched. Re-checking then restores
                        // the defaults rather than the last selection.
                        FGData.uiChannelNbr = 0;
                        FGData.uiChannelWidth = 0;
                    }
                }
                if (_dataobject is FunctionGroupItem)
                {
                    FunctionGroupItem FGi = _dataobject as FunctionGroupItem;
                    if (_item.bIsChecked)
                    {
                        FGi.uiConfigFG = 0;
                    }
                    else
                    {
                        // When unchecked, both the input and the output disable flags are set
                        // together. When checked, uiConfigFG is cleared to 0, which also drops any
                        // other bits it held.
                        FGi.uiConfigFG = (ushort)(Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS| Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS);
                    }
                }
                bChanged = true;
            }
            //switch dropdownlist
            if (nColumnIndex == COLUMN_NUMBERCHANNELS && value is FixedChoiceCellTreeTableViewCellData)
            {
                FixedChoiceCellTreeTableViewCellData oData = value as FixedChoiceCellTreeTableViewCellData;
                // The selection index from the dropdown is stored unchecked. For a
                // FunctionGroupData it is then used right away to index liChannelSizes, so it must
                // be within range.
                _item.iSelectedChannel = oData.Selection;
                //set config in function group
                if (_dataobject is FunctionGroupData)
                {
                    FunctionGroupData fgData = _dataobject as FunctionGroupData;
                    //restitute channel size
                    fgData.uiChannelNbr = (ushort)_item.liChannelSizes[_item.iSelectedChannel].uiChannelNbr;
                    fgData.uiChannelWidth = (ushort)_item.liChannelSizes[_item.iSelectedChannel].uiChannelWidth;
                }
                bChanged = true;
            }

            // The model is notified only when one of the two handled edits took place. Other
            // columns, or a value of the wrong type, change nothing and raise no event.
            if (bChanged)
            {
                _model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));
            }
		}

		/// <summary>
		/// Swap children in list of children
		/// </summary>
		/// <param name="nIndex1">Index to switch with that of node2</param>
		/// <param name="nIndex2">Index to switch with that of node1</param>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
        }

		#endregion ---------------------------------------------------------
    }

    /// <summary>
    /// Class to store all data which is needed to display an item of the tree in the Real-Time dialog.
    /// </summary>
    public class RealTimeDataItem
    {
        /// <summary>
        /// Name of DT
        /// </summary>
        public string stName = string.Empty;
        /// <summary>
        /// Data type
        /// </summary>
        public string stType = string.Empty;
        /// <summary>
        /// Is the group checkable?
        /// </summary>
        public bool bGroupIsCheckable = false;
        /// <summary>
        /// Is the name checked?
        /// </summary>
        public bool bIsChecked = false;
        /// <summary>
        /// Possible sizes of the channels
        /// </summary>
        public System.Collections.Generic.List<RealTimeDataChannelSize> liChannelSizes = new System.Collections.Generic.List<RealTimeDataChannelSize>();
        /// <summary>
        /// is this an IDN group?
        /// </summary>
        public bool bIsGroup = false;
        /// <summary>
        /// IDN of the parameter
        /// </summary>
        public EIDN eidn = new EIDN();

        /// <summary>
        /// selected channel number
        /// </summary>
        public int iSelectedChannel = 0;
    }

    /// <summary>
    /// Class to store one possible combination channel size / channel number
    /// </summary>
    public class RealTimeDataChannelSize
    {
        /// <summary>
        /// Width
        /// </summary>
        public uint uiChannelWidth;
        /// <summary>
        /// Number of channels
        /// </summary>
        public uint uiChannelNbr = 0;
    }
}
