/*
 * Lets the user pick or type an IDN, either for a process-data channel entry (FunctionGroupItem)
 * or for a parameter item (IDNITEM) with a value, data mask and read/write/execute command.
 * LoadObjectDirectory fills the tree from the connector's directory, filtered by mappability,
 * direction and communication phase. One of the SetFormData overloads then seeds the input
 * controls and decides which ones stay editable. Selecting tree nodes copies their data into the
 * controls and into the shared _itemholder and _stDatatype fields, while text-change handlers keep
 * the error marks current. The OK button validates and closes, and the caller then reads the
 * result back through the matching GetFormData overload.
 */
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.DeviceObject;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	/// <summary>Dialog for the selection of an IDN</summary>
    [AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/_serc_edt_module_general.htm")]
    [AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/Sercos3_module_parameter.htm")]
    public partial class ModuleIDNSelect : System.Windows.Forms.Form
	{
		/// <summary>
		/// Tree model rebuilt by every LoadObjectDirectory call; it holds one root node per
		/// directory group with that group's remaining IDNs as children.
		/// </summary>
		private SercosIDNSelectModel _model;
		/// <summary>
		/// True when only process-data mappable IDNs are offered; it hides the value box, disables
		/// it in SwitchControls and cuts OK validation down to a data type check.
		/// </summary>
		private bool _bPDOMappable;
		/// <summary>
		/// Communication phase passed to LoadObjectDirectory; only 2, 3 and 4 filter anything, in
		/// the tree load and in the directory lookup of SetFormData(IDNITEM).
		/// </summary>
		private int _iPhase;
		/// <summary>
		/// Item whose limits, attributes and command feed GetFormData(IDNITEM) and the OK range
		/// check; it is set by SetFormData(IDNITEM) and by each accepted tree selection, and
		/// cleared when the selection becomes empty.
		/// </summary>
		private IDNITEM _itemholder;
		/// <summary>
		/// Directory as returned by the helper: an ArrayList of groups, each an ArrayList of
		/// IDNITEM whose first entry serves as the group's root node; null or empty means no
		/// directory is available.
		/// </summary>
		private System.Collections.ArrayList _idnarray;
		/// <summary>
		/// When true, the command group and data mask stay hidden and clearing the tree selection
		/// does not re-enable the inputs.
		/// </summary>
		private bool _bInputAllwaysOff;
		/// <summary>
		/// Raised only while the Shown handler reselects the stored item, so the selection handler
		/// leaves the value text as the caller set it.
		/// </summary>
		private bool _bShowActive;

		private System.ComponentModel.IContainer components;
		private _3S.ElreVia.Controls.Controls.TreeTableView _parametersTree;
		private System.Windows.Forms.Button _btOK;
		private System.Windows.Forms.Button _btCancel;
		private System.Windows.Forms.Label _lblIDN;
		private System.Windows.Forms.Label _lblValue;
		private System.Windows.Forms.NumericUpDown _numOffset;
		private System.Windows.Forms.TextBox _tbName;
		private System.Windows.Forms.Label _lblName;
		private System.Windows.Forms.ComboBox _comboDataType;
		private System.Windows.Forms.Label _lblDatatype;
		private System.Windows.Forms.NumericUpDown _numPSet;
		private System.Windows.Forms.Label _lblSI;
		private System.Windows.Forms.NumericUpDown _numSE;
		private System.Windows.Forms.Label _lblSE;
		private System.Windows.Forms.NumericUpDown _numSI;
		private System.Windows.Forms.RadioButton _rbPParam;
		private System.Windows.Forms.RadioButton _rbSParam;
		private System.Windows.Forms.Label _lblOffset;
		private System.Windows.Forms.Label _lblPSet;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		/// <summary>
		/// Data type that sizing and validation work with; it follows the combo box and tree
		/// selection, and the OK button may store it lowercased.
		/// </summary>
		private string _stDatatype = "";
        /// <summary>
        /// Default value of the last selected tree node, copied into IDNITEM results.
        /// </summary>
        private string _stDefault = "";
        private System.Windows.Forms.TextBox _tbValue;
        private System.Windows.Forms.CheckBox _ckbSupportCC;
        /// <summary>
        /// True configures an output (PDOut) and lists only writable IDNs; false configures an
        /// input (PDIn) and lists readable ones. Read by LoadObjectDirectory, so it must be set
        /// before that call.
        /// </summary>
        private bool _bReceivePDO = true;
        private System.Windows.Forms.RadioButton _rbExecute;
        private System.Windows.Forms.RadioButton _rbRead;
        private System.Windows.Forms.RadioButton _rbWrite;
        private System.Windows.Forms.TextBox _tbDataMask;
        private System.Windows.Forms.Label _lblDataMask;
        private System.Windows.Forms.GroupBox _grpCommand;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.RadioButton _rbBefore;
        private System.Windows.Forms.RadioButton _rbAfter;
        private System.Windows.Forms.GroupBox _grpBeforeAfter;
        private System.Windows.Forms.CheckBox _ckbIsList;

		public ModuleIDNSelect()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// These limits replace the 65535 maximums set by InitializeComponent because they are
			// applied after it: SE and SI 0..255, offset 0..4095 (0xFFF) and parameter set 0..7.
			// Any value assigned outside them makes NumericUpDown throw, which the SetFormData try
			// blocks rely on.
			_numSE.Minimum = 0;
			_numSE.Maximum = 255;
			_numSE.Increment = 1;
			_numSI.Minimum = 0;
			_numSI.Maximum = 255;
			_numSI.Increment = 1;
			_numOffset.Minimum = 0;
			_numOffset.Maximum = 0xFFF;
			_numOffset.Increment = 100;
			_numPSet.Minimum = 0;
			_numPSet.Maximum = 7;
			_numPSet.Increment = 1;

			// Full type list for parameter items; SetFormData(FunctionGroupItem) replaces it with
			// a shorter list of ten types that leaves out BOOL, BYTE, USINT and SINT.
			_comboDataType.Items.Clear();
			_comboDataType.Items.AddRange(new object[] {"BOOL",
														  "BYTE",
														  "INT",
														  "UINT",
														  "USINT",
														  "SINT",
														  "DINT",
														  "UDINT",
														  "LINT",
														  "WORD",
														  "DWORD",
														  "LWORD",
														  "REAL",
                                                          "LREAL"});
        }

        /// <summary>
        /// Selects between input and output configuration; see the backing field for its effect on
        /// filtering and on which channel GetFormData writes.
        /// </summary>
        internal bool ReceivePDO
        {
            get { return _bReceivePDO; }
            set { _bReceivePDO = value; }
        }

		private void AdjustColumnWidths()
		{
			// Fits every column to its content, called once the tree has been filled.
			for(int i = 0; i < _parametersTree.Columns.Count; i++)
			{
				_parametersTree.AdjustColumnWidth(i, true);
			}
		}

		/// <summary>
        /// Loads the object directory.
		/// </summary>
		/// <param name="con">the device connector</param>
		/// <param name="bPDOMappable">Is used for mappable IDNs</param>
		/// <param name="iPhase">cyclic communication phase</param>
		public void LoadObjectDirectory(IConnector con, bool bPDOMappable, int iPhase)
		{
			// A new model is created on each call, so a second call replaces the tree rather than
			// appending to it.
			_iPhase = iPhase;
			_model = new SercosIDNSelectModel(_parametersTree);
			_parametersTree.Model = _model;
			_bPDOMappable = bPDOMappable;
			// Mappable entries carry no start value, so the value row is hidden for them.
			if(_bPDOMappable)
			{
				_tbValue.Visible = false;
				_lblValue.Visible = false;
			}
			else
			{
				_tbValue.Visible = true;
				_lblValue.Visible = true;
			}
			Sercos3ConfigHelper helper = new Sercos3ConfigHelper(con);
            _idnarray = helper.GetAvailableIDN();
			if(_idnarray != null)
			{
				for (int i = 0; i < _idnarray.Count; i++)
				{
					ArrayList idns = (ArrayList)_idnarray[i];
					if(idns.Count >0)
					{
                        IDNSelectNode root = null;
						for (int j = 0; j < idns.Count; j++)
						{
							IDNITEM item = (IDNITEM)idns[j];
							// In mappable mode only mappable IDNs pass; otherwise every IDN
							// continues to the direction check.
							if(item.bIsMappable || !bPDOMappable)
							{
                                // && binds tighter than ||, so this reads (input and readable) or
                                // (output and writable).
                                if (!_bReceivePDO && item.bIsReadable || _bReceivePDO && item.bIsWritable)
                                {
                                    // An IDN is skipped in phases 2, 3 and 4 when it is not
                                    // writable in that phase; any other phase value keeps it.
                                    if (iPhase == 2 && !item.bPhase2Writeable)
                                        continue;

                                    if (iPhase == 3 && !item.bPhase3Writeable)
                                        continue;

                                    if (iPhase == 4 && !item.bPhase4Writeable)
                                        continue;

                                    // The group's first entry becomes the root when it passes the
                                    // filters. When it is filtered out, the root is still built
                                    // from idns[0] as soon as a later entry passes. For example,
                                    // with group [A, B, C] and A rejected by the phase check, j =
                                    // 1 creates root A and adds B under it; with every entry
                                    // rejected, the group adds no node at all.
                                    if (j == 0)
                                    {
                                        root = _model.AddIDNRootNode((IDNITEM)idns[0]);
                                    }
                                    else
                                    {
                                        if (root == null)
                                        {
                                            root = _model.AddIDNRootNode((IDNITEM)idns[0]);
                                        }
                                        if (root != null)
                                        {
                                            _model.AddIDNChild(item, root);
                                        }
                                    }
								}
							}
						}
					}
				}
				// Sorting runs only when the directory had at least one group; the comparer
				// decides the order of all nodes.
				if(_idnarray.Count>0)
                    _model.Sort(null, true, new IDNSourceComparer());
			}
			AdjustColumnWidths();
		}
		
		/// <summary>
        /// Gets the selected node.
		/// </summary>
		/// <returns></returns>
		private IDNSelectNode GetSelectedNode()
		{
			// Only the first selected node counts here; null covers both an empty selection and a
			// model node that is not an IDNSelectNode.
			if(_parametersTree.SelectedNodes.Count == 0) 
				return null;
			TreeTableViewNode viewNode = _parametersTree.SelectedNodes[0];
			return _parametersTree.GetModelNode(viewNode) as IDNSelectNode;
		}


		/// <summary>
		/// get selected Node from Multiselection
		/// </summary>
		/// <param name="iIndex"></param>
		/// <returns></returns>
		private IDNSelectNode GetSelectedNode(int iIndex)
		{
			// Index i maps to the i-th selected view node; indexes past the selection count give
			// null, so callers can loop over a larger array.
			if (iIndex >= _parametersTree.SelectedNodes.Count) 
				return null;
			TreeTableViewNode viewNode = _parametersTree.SelectedNodes[iIndex];
			return _parametersTree.GetModelNode(viewNode) as IDNSelectNode;
		}

		/// <summary>
		/// returns the number of selected Nodes
		/// </summary>
		/// <returns></returns>
		public int GetNumberSelected()
		{
			// The null test guards against a missing selection collection and reports zero for it.
			if(_parametersTree.SelectedNodes != null)
            { 
                return _parametersTree.SelectedNodes.Count;
            }
			return 0;
		}

		/// <summary>
        /// Sets the form data.
		/// </summary>
		/// <param name="entry">The entry.</param>
		public void SetFormData(FunctionGroupItem entry)
		{
			// Channel entries are limited to these ten types, replacing the list that the
			// constructor set up.
			_comboDataType.Items.Clear();
			_comboDataType.Items.AddRange(new object[] {
														  "INT",
														  "UINT",
														  "DINT",
														  "UDINT",
														  "LINT",
														  "WORD",
														  "DWORD",
														  "LWORD",
														  "REAL",
														  "LREAL"});

			// Channel entries always behave as mappable, whatever LoadObjectDirectory received, so
			// the value box stays disabled and OK checks only the data type.
			_bPDOMappable = true;
			_parametersTree.MultiSelect = true;
			_ckbIsList.Visible = false;
            if (_bReceivePDO)
                this.Text = strings.Outputkonfiguration;
            else
                this.Text = strings.Inputkonfiguration;
            
			// A stored number outside the control limits (for example an SI above 255) throws, and
			// the rest of this block, including the data type and the name, is then skipped
			// without notice.
			try
			{
				_numSI.Value = entry.EIDN.uiSI;
				_numSE.Value = entry.EIDN.uiSE;
				_numPSet.Value = entry.EIDN.usParamSet;
				_rbPParam.Checked = entry.EIDN.bPParameter;
				_rbSParam.Checked = !entry.EIDN.bPParameter;
				_numOffset.Value = entry.EIDN.uiIDN;

				// A side counts as configured only when both channel width and channel number are
				// non-zero; when both sides are, the output side runs second and wins.
				if (entry.PDIn.uiChannelWidth != 0 && entry.PDIn.uiChannelNbr != 0)
				{
					_ckbSupportCC.Checked = entry.PDIn.bConfigurableAsCC;
					//copy datatype
                    _comboDataType.SelectedItem = entry.PDIn.stDataType;
				}
                if (entry.PDOut.uiChannelWidth != 0 && entry.PDOut.uiChannelNbr != 0)
                {
                    _ckbSupportCC.Checked = entry.PDOut.bConfigurableAsCC;
                    //copy datatype
                    _comboDataType.SelectedItem = entry.PDOut.stDataType;
                }
				_tbName.Text = entry.stName;
			}
			catch
			{
			}
			// The value, command, mask and before/after controls do not apply to channel entries
			// and are hidden.
			_tbValue.Visible = false;
			_lblValue.Visible = false;
			_comboDataType.Visible = true;
			_comboDataType.DropDownStyle = ComboBoxStyle.DropDownList;
			_lblDatatype.Visible = true;
            _grpCommand.Visible = false;
            _lblDataMask.Visible = false;
            _tbDataMask.Visible = false;
            _grpBeforeAfter.Visible = false;

			if(entry != null)
			{
				// Number controls are editable only when no directory is loaded, and the data type
				// only when the combo box ended up with no selected item. Turning off
				// SelectOnlyIDNFromDirectory unlocks both. The name stays editable only while it
				// is empty.
				bool bNumberContolsEnabled = _idnarray == null || _idnarray.Count == 0;
				bool bDatatypeEnabled = _comboDataType.SelectedItem == null;
				if (!SercosIIIAdaption.SelectOnlyIDNFromDirectory)
				{
					bNumberContolsEnabled = true;
					bDatatypeEnabled = true;
				}
				SwitchControls(String.IsNullOrEmpty(_tbName.Text), bNumberContolsEnabled, bDatatypeEnabled);
			}

            // The channel-configuration check box is shown only when the adaption reports support
            // for it.
            _ckbSupportCC.Visible = SercosIIIAdaption.IsCCSupported;
		}

		/// <summary>
		/// Gets the data from the form and writes it into the FunctionGroupItem
		/// </summary>
		/// <param name="entry">Data as FunctionGroupItem</param>
		public void GetFormData(FunctionGroupItem entry)
		{
			// Copies the edited IDN parts and name back; the data type comes from _stDatatype
			// rather than from the combo box text.
			entry.EIDN.uiIDN = (uint)_numOffset.Value;
			entry.EIDN.uiSI = (uint)_numSI.Value;
			entry.EIDN.uiSE = (uint)_numSE.Value;
			entry.EIDN.usParamSet = (ushort)_numPSet.Value;
			entry.EIDN.bPParameter = _rbPParam.Checked;
			entry.stName = _tbName.Text;
			// Width is stored in bits and size in bytes, so a type for which GetByteSize gives 4
			// yields a width of 32 and a ByteSize of 4.
			int iSize = GetByteSize(_stDatatype);
			bool bSigned = IsSigned(_stDatatype);
            // _bReceivePDO picks which channel is written; the other channel of the entry is left
            // untouched.
            if (!_bReceivePDO)
            {
                entry.PDIn.uiChannelWidth = (ushort)(iSize * 8);
                entry.PDIn.ByteSize = iSize;
                entry.PDIn.IsSigned = bSigned;
                entry.PDIn.stDataType = _stDatatype;
                entry.PDIn.EIDN = entry.EIDN;
                entry.PDIn.bConfigurableAsCC = _ckbSupportCC.Checked;
            }
            else
            {
                entry.PDOut.uiChannelWidth = (ushort)(iSize * 8);
                entry.PDOut.ByteSize = iSize;
                entry.PDOut.IsSigned = bSigned;
                entry.PDOut.stDataType = _stDatatype;
                entry.PDOut.EIDN = entry.EIDN;
                entry.PDOut.bConfigurableAsCC = _ckbSupportCC.Checked;
            }
		}

		/// <summary>
		/// Gets the data from the form and writes it into the FunctionGroupItem
		/// </summary>
		/// <param name="entries">Data as FunctionGroupItem Array</param>
        public void GetFormData(FunctionGroupItem[] entries)
		{
			try
			{
				// Each array slot i is filled from the i-th selected node; slots without a
				// selected node keep what the caller passed in. An exception ends the loop
				// silently, leaving the slots filled so far in place.
				for(int i = 0; i<entries.Length; i++)
				{
					IDNSelectNode node = GetSelectedNode(i);
					if(node != null)
					{
						string stDatatype = _stDatatype;
						// With one slot the type chosen in the combo box wins; with several, each
						// node keeps its own directory type, because the combo box is disabled
						// during multi-selection.
						if(entries.Length > 1)
						{
							stDatatype = node.ItemData.stDataType;
						}
						int iSize = GetByteSize(stDatatype);
						bool bSigned = IsSigned(stDatatype);
						// A fresh entry is created, so only IDN, name and the one channel below
						// carry data; the other channel keeps the defaults of a new
						// FunctionGroupItem.
						entries[i] = new FunctionGroupItem();
						entries[i].EIDN = node.ItemData.EIDN;
						entries[i].stName = node.ItemData.stName;

                        if (!_bReceivePDO)
                        {
                            entries[i].PDIn.uiChannelWidth = (ushort)(iSize * 8);
                            entries[i].PDIn.ByteSize = iSize;
                            entries[i].PDIn.IsSigned = bSigned;
                            entries[i].PDIn.stDataType = stDatatype;
                            entries[i].PDIn.bConfigurableAsCC = _ckbSupportCC.Checked;
                        }
                        else
                        {
                            entries[i].PDOut.uiChannelWidth = (ushort)(iSize * 8);
                            entries[i].PDOut.ByteSize = iSize;
                            entries[i].PDOut.IsSigned = bSigned;
                            entries[i].PDOut.stDataType = stDatatype;
                            entries[i].PDOut.bConfigurableAsCC = _ckbSupportCC.Checked;
                        }
					}
				}
			}
			catch
			{}
		}

		/// <summary>
		/// Sets the form data.
		/// </summary>
		/// <param name="idnitem">The item.</param>
		/// <param name="bInputAllwaysOff">if set to <c>true</c> components are disabled</param>
		internal void SetFormData(IDNITEM idnitem, bool bInputAllwaysOff, bool bIsModule)
		{
			_bInputAllwaysOff = bInputAllwaysOff;
			bool bInDirectory = false;
			// Module items have no before/after choice; for other items the radio pair mirrors
			// bAfterModuleParams.
			if(bIsModule)
            { 
                _grpBeforeAfter.Visible = false;
            }
			else
			{
				_rbAfter.Checked = idnitem.bAfterModuleParams;
				_rbBefore.Checked = !idnitem.bAfterModuleParams;
			}
			// Scans the whole directory for an entry with the same binary IDN that is writable in
			// the current phase. _iPhase and _idnarray come from LoadObjectDirectory, so without
			// an earlier call the scan finds nothing.
			if(_idnarray != null)
			{
				for (int i = 0; i < _idnarray.Count; i++)
				{
					ArrayList idns = (ArrayList)_idnarray[i];
					if(idns.Count >0)
					{
						for (int j = 0; j < idns.Count; j++)
						{
							IDNITEM item = (IDNITEM)idns[j];
							//prüfe , ob idn nicht änderbar, bzw nicht im Directory
							if(item.EIDN.Bin == idnitem.EIDN.Bin)
							{
								if(item.bPhase2Writeable && _iPhase == 2 || item.bPhase3Writeable && _iPhase == 3 || item.bPhase4Writeable && _iPhase == 4)
									bInDirectory =true;
							}
						}
					}
				}
			}
			// Directory items and locked input keep the data type fixed unless
			// SelectOnlyIDNFromDirectory is off.
			if(bInDirectory || _bInputAllwaysOff)
			{
				bool bDatatypeEnabled = false;
				bool bNumberEnabled = string.IsNullOrEmpty(idnitem.stDataType);
				if (!SercosIIIAdaption.SelectOnlyIDNFromDirectory)
				{
					bNumberEnabled = true;
					bDatatypeEnabled = true;
				}
				SwitchControls(String.IsNullOrEmpty(idnitem.stName), bDatatypeEnabled, bNumberEnabled);
			}
			else
			{
				// Outside the directory, the number stays editable only for an item with IDN 0,
				// and the data type only while it is empty.
				bool bNumberEnabled = idnitem.EIDN.Bin == 0;
				bool bDatatypeEnabled = string.IsNullOrEmpty(idnitem.stDataType);
				if (!SercosIIIAdaption.SelectOnlyIDNFromDirectory)
				{
					bNumberEnabled = true;
					bDatatypeEnabled = true;
				}
				SwitchControls(String.IsNullOrEmpty(idnitem.stName), bNumberEnabled, bDatatypeEnabled);
			}
			_parametersTree.MultiSelect = true;
			// Stored before the command radio buttons are set below, so their handlers write into
			// this item.
			_itemholder = idnitem;
			// As in the channel overload, an out-of-range number throws; here the offset is reset
			// to 0 and the remaining fields of this block, including the name, are skipped.
			try
			{
				_numSI.Value = idnitem.EIDN.uiSI;
				_numSE.Value = idnitem.EIDN.uiSE;
				_numPSet.Value = idnitem.EIDN.usParamSet;
				_rbPParam.Checked = idnitem.EIDN.bPParameter;
				_rbSParam.Checked = !idnitem.EIDN.bPParameter;
				_numOffset.Value = idnitem.EIDN.uiIDN;
				_tbName.Text = idnitem.stName;
				// A size below 1 is raised to 1 on the caller's own item object.
				if(idnitem.ulSize < 1)
					idnitem.ulSize = 1;
			}
			catch
			{
				_numOffset.Value = 0;
			}
			// List items are shown through SetListValue using the list element type, with the mask
			// handled the same way only when one is present. Scalar items show their value, mask
			// and data type text directly.
			if(idnitem.bIsList)
			{
				_comboDataType.Text = idnitem.stListType;
				_comboDataType.SelectedItem = idnitem.stListType;
                _comboDataType.Visible = true;
				_ckbIsList.Checked = true;
				_tbValue.Text = SetListValue(idnitem.stListType,idnitem.stValue, idnitem.ulSize);
                if (!String.IsNullOrEmpty(idnitem.stDataMask))
                    _tbDataMask.Text = SetListValue(idnitem.stListType, idnitem.stDataMask, idnitem.ulSize);
			}
			else
			{
				_tbValue.Text = idnitem.stValue;
				_tbDataMask.Text = idnitem.stDataMask;
				_comboDataType.SelectedItem = idnitem.stDataType;
				_comboDataType.Text = idnitem.stDataType;
                _comboDataType.Visible = true;

			}
			_lblDatatype.Visible = true;
            _ckbSupportCC.Visible = false;
            // Setting the radio buttons raises their CheckedChanged handlers; UpdateCommand then
            // applies the visibility for the resulting command.
            if (!_bInputAllwaysOff)
            {
                _rbWrite.Checked = _itemholder.command == IDNCOMMAND.Write;
                _rbRead.Checked = _itemholder.command == IDNCOMMAND.Read;
                _rbExecute.Checked = _itemholder.command == IDNCOMMAND.Execute;
                UpdateCommand();
            }
            else
            {
                _grpCommand.Visible = false;
                _tbDataMask.Visible = false;
                _lblDataMask.Visible = false;
            }
		}

		/// <summary>
		/// Gets the data from the form and writes it into the Item
		/// </summary>
		/// <param name="idnitem">Data as IDNITEM</param>
		internal void GetFormData(IDNITEM idnitem)
		{
			// With a held item, its limits, dimension and attribute are carried over and Execute
			// commands get size 0. Without one, those fields are cleared and the Execute radio
			// decides whether the size is 0.
			if(_itemholder != null)
			{
				idnitem.stMinimum = _itemholder.stMinimum;
				idnitem.stMaximum = _itemholder.stMaximum;
				idnitem.stDimension = _itemholder.stDimension;
				idnitem.ulSercosAttribute = _itemholder.ulSercosAttribute;
                if (_itemholder.command != IDNCOMMAND.Execute)
					idnitem.ulSize = (uint)GetByteSize(_stDatatype);
				else
					idnitem.ulSize = 0;
			}
			else
			{
				idnitem.stMinimum = string.Empty;
				idnitem.stMaximum = string.Empty;
				idnitem.stDimension = string.Empty;
				idnitem.ulSercosAttribute = 0;
				idnitem.ulSize = (uint)GetByteSize(_stDatatype);
                if (_rbExecute.Checked)
                    idnitem.ulSize = 0;
            }
			idnitem.EIDN.uiIDN = (uint)_numOffset.Value;
			idnitem.EIDN.uiSI = (uint)_numSI.Value;
			idnitem.EIDN.uiSE = (uint)_numSE.Value;
			idnitem.EIDN.usParamSet = (ushort)_numPSet.Value;
			idnitem.EIDN.bPParameter = _rbPParam.Checked;
            idnitem.bAfterModuleParams = _rbAfter.Checked;

            // For lists, GetListValue packs the value text and reports its element count. A count
            // of n stores the type as a byte array 0..n-1, so 4 elements give "ARRAY[0..3] OF
            // BYTE", and the size is recomputed from that type unless it was 0 for Execute. When
            // the count is 0, name, mask, default and data type keep their earlier values.
            if (_ckbIsList.Checked)
            {
                int iElements = 0;
                idnitem.stValue = GetListValue(this._comboDataType.Text, this._tbValue.Text, out iElements);
                if (iElements > 0)
                {
                    idnitem.stName = _tbName.Text;
                    int iElements2;
                    idnitem.stDataMask = GetListValue(this._comboDataType.Text, this._tbDataMask.Text, out iElements2);
                    idnitem.stDefault = _stDefault;
                    idnitem.stDataType = String.Format("ARRAY[0..{0}] OF BYTE", iElements - 1);
                    if (idnitem.ulSize > 0)
                        idnitem.ulSize = (uint)GetByteSize(idnitem.stDataType);
                    idnitem.bIsList = true;
                    idnitem.stListType = this._comboDataType.Text;
                    return;
                }
            }
            else
            {
                // Scalar items take value, name, mask and data type text straight from the
                // controls.
                idnitem.bIsList = false;
                idnitem.stValue = _tbValue.Text;
                idnitem.stName = _tbName.Text;
                idnitem.stDataMask = _tbDataMask.Text;
                idnitem.stDefault = _stDefault;
                idnitem.stDataType = _comboDataType.Text;
            }
        }

		/// <summary>
		/// Gets the data from the form and writes it into the Item
		/// </summary>
		/// <param name="idnitems">Data as IDNITEM Array</param>
		internal void GetFormData(IDNITEM[] idnitems)
		{
			try
			{

				// Copies the directory data of the i-th selected node into slot i; slots past the
				// selection count stay unchanged, and an exception ends the loop silently.
				for(int i = 0; i<idnitems.Length; i++)
				{
					IDNSelectNode node = GetSelectedNode(i);
					if(node != null)
					{
						idnitems[i] = new IDNITEM();
						idnitems[i].EIDN = node.ItemData.EIDN;
						idnitems[i].stMinimum = node.ItemData.stMinimum;
						idnitems[i].stMaximum = node.ItemData.stMaximum;
						idnitems[i].stDimension = node.ItemData.stDimension;
						idnitems[i].stValue = node.ItemData.stValue;
						idnitems[i].stDataMask = node.ItemData.stDataMask;
						idnitems[i].stName = node.ItemData.stName;
						idnitems[i].stDefault = node.ItemData.stDefault;
						idnitems[i].stDataType = node.ItemData.stDataType;
						// The node size is divided by 8, so 32 becomes 4; the Execute radio forces
						// 0.
						idnitems[i].ulSize = node.ItemData.ulSize/8;
                        if (_rbExecute.Checked)
                            idnitems[i].ulSize = 0;
						idnitems[i].ulSercosAttribute = node.ItemData.ulSercosAttribute;
						idnitems[i].bAfterModuleParams = _rbAfter.Checked;
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Switches the state of the contols
		/// </summary>
		/// <param name="bNameEnable"></param>
		/// <param name="bIDNEnable"></param>
		/// <param name="bDataTypeEnabled"></param>
		private void SwitchControls(bool bNameEnable, bool bIDNEnable, bool bDataTypeEnabled)
		{
			// The six IDN number controls share one switch; the name and data type each have their
			// own.
			_numOffset.Enabled = bIDNEnable;
			_numPSet.Enabled = bIDNEnable;
			_numSE.Enabled = bIDNEnable;
			_numSI.Enabled = bIDNEnable;
			_rbPParam.Enabled = bIDNEnable;
			_rbSParam.Enabled = bIDNEnable;
			_tbName.Enabled = bNameEnable;
			_comboDataType.Enabled = bDataTypeEnabled;
			// The value box ignores the arguments and is enabled only outside mappable mode.
			_tbValue.Enabled = !_bPDOMappable;
		}

		private void OnTreeTableViewSelectionChanged(object sender, EventArgs e)
		{
			IDNSelectNode node = GetSelectedNode();
			if(node != null)
			{
				// For the first selected node, IDN parts are locked and the data type is editable
				// only while the node has none, unless SelectOnlyIDNFromDirectory is off.
				// Multi-selection locks both in every case.
				bool bIDNEnabled = false;
				bool bDatatypeEnabled = String.IsNullOrEmpty(node.ItemData.stDataType);
				if (!SercosIIIAdaption.SelectOnlyIDNFromDirectory)
				{
					bIDNEnabled = true;
					bDatatypeEnabled = true;
				}
				if (GetNumberSelected() > 1)
				{
					bIDNEnabled = false;
					bDatatypeEnabled = false;
				}
				SwitchControls(String.IsNullOrEmpty(node.ItemData.stName), bIDNEnabled, bDatatypeEnabled);
                // Input dialogs accept any node; output dialogs accept only writable nodes that
                // are mappable or not in mappable mode.
                if (!_bReceivePDO || node.ItemData.bIsWritable && (node.ItemData.bIsMappable || !_bPDOMappable))
                {
                    // A node with a data type but size 0 is rejected with an error message, and
                    // the previously held item and control values stay as they were.
                    if (node.ItemData.ulSize == 0 && node.ItemData.stDataType != "")
                    {
                        APEnvironment.MessageService.Error(strings.UnsupportedDatatype, "UnsupportedDatatype");
                        return;
                    }
                    _itemholder = node.ItemData;
                    _numOffset.Value = node.ItemData.EIDN.uiIDN;
                    _numSE.Value = node.ItemData.EIDN.uiSE;
                    _numSI.Value = node.ItemData.EIDN.uiSI;
                    _numPSet.Value = node.ItemData.EIDN.usParamSet;
                    _rbPParam.Checked = node.ItemData.EIDN.bPParameter;
                    _rbSParam.Checked = !node.ItemData.EIDN.bPParameter;
                    _tbName.Text = node.ItemData.stName;
                    _stDefault = node.ItemData.stDefault;
                    _stDatatype = node.ItemData.stDataType;
                    // When the node's type is not in the list, SelectedItem does not take it, so
                    // the type is written into the combo box text instead.
                    _comboDataType.SelectedItem = _stDatatype;
                    if (((string)_comboDataType.SelectedItem) != _stDatatype)
                    {
                        _comboDataType.Text = _stDatatype;
                    }

                    // A C-style hex prefix becomes the IEC 61131-3 base-16 prefix, so "0x1f" turns
                    // into "16#1F".
                    string value = node.ItemData.stValue.ToUpperInvariant();
                    if (value.Contains("0X"))
                        value = value.Replace("0X", "16#");
                    // Skipped while the Shown handler reselects, so the value the caller set
                    // survives.
                    if (!_bShowActive)
                    {
                        if (value != "")
                        {
                            _tbValue.Text = value;
                        }
                        else if (_stDatatype.ToLowerInvariant().Contains("array"))
                        {
                            int iStart = _stDatatype.IndexOf("[");
                            int iEnd = _stDatatype.IndexOf("]");
                            if (iStart > -1 && iEnd > -1)
                            {
                                char[] chars = { ',', '.' };
                                string[] stDimensions = _stDatatype.Substring(iStart + 1, iEnd - iStart - 1).Split(chars);
                                if (stDimensions.Length >= 3)
                                {
                                    int iDim1 = 0;
                                    int iDim2 = 0;
                                    int.TryParse(stDimensions[0], out iDim1);
                                    int.TryParse(stDimensions[2], out iDim2);
                                    value = string.Empty;
                                    for (int iDimCounter = iDim1; iDimCounter <= iDim2; iDimCounter++)
                                    {
                                        if (iDimCounter > 0)
                                            value += ",";
                                        value += "0";
                                    }
                                    _tbValue.Text = value;
                                }
                            }
                        }
                        else
                        {
                            // A scalar without a stored value starts at "0".
                            _tbValue.Text = "0";
                        }
                    }
                }
			}
			else
			{
				// An empty selection drops the held item, so later results no longer carry its
				// limits or command.
				_itemholder = null;
				if (!_bInputAllwaysOff)
					SwitchControls(true, true, true);
			}
		}

        private void _comboDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null selection keeps the previous type, so a cleared list selection does not wipe
            // _stDatatype.
            if (_comboDataType.SelectedItem != null)
                _stDatatype = _comboDataType.SelectedItem.ToString();
            CheckDatatype(_stDatatype);
            // A new type can change which values and masks are valid, so both are checked again.
            _tbValue_TextChanged(sender, e);
            _tbDataMask_TextChanged(sender, e);
        }

        private void _comboDataType_TextChanged(object sender, EventArgs e)
        {
            // Runs on typed text as well, so free-form types are validated as the user types.
            _stDatatype = _comboDataType.Text;
            CheckDatatype(_stDatatype);
            _tbValue_TextChanged(sender, e);
            _tbDataMask_TextChanged(sender, e);
        }

        /// <summary>
        /// checks the datatype from the combobox
        /// </summary>
        /// <param name="stDatatype">Datatype</param>
        /// <returns></returns>
        private bool CheckDatatype(string stDatatype)
        {
            try
            {
                // Any type for which GetByteSize returns 0 or throws is marked as an error, and
                // false is returned.
                if (GetByteSize(stDatatype) != 0)
                {
                    errorProvider1.SetError(_comboDataType, null);
                    return true;
                }
                else
                    throw new Exception();
            }
            catch
            {
                errorProvider1.SetError(_comboDataType, strings.ErrorDataType);
            }
            return false;
        }

        private void _btOK_Click(object sender, EventArgs e)
        {
            bool bDontClose = false;
            // In mappable mode the only requirement is a non-empty data type.
            if (_bPDOMappable)
            {
                if (String.IsNullOrEmpty(_stDatatype))
                {
                    bDontClose = true;
                    errorProvider1.SetError(_comboDataType, strings.UnsupportedDatatype);
                }
                else
                    errorProvider1.SetError(_comboDataType, null);
            }
            // Full checks run only for parameter items whose command is not Execute, or when no
            // item is held.
            if (!_bPDOMappable && (_itemholder == null || _itemholder.command != IDNCOMMAND.Execute))
            {
                // The type is lowercased so the "array" and "real" checks below match regardless
                // of case, for example "LREAL" becomes "lreal". It stays lowercased for the
                // GetFormData call that follows.
                _stDatatype = _comboDataType.Text.ToLowerInvariant();
                errorProvider1.SetError(_tbValue, null);
                errorProvider1.SetError(_tbValue, null);
                errorProvider1.SetError(_tbDataMask, null);
                if (!CheckDatatype(_stDatatype))
                    bDontClose = true;
                if (!CheckValues(_stDatatype, _tbValue.Text, _ckbIsList.Checked))
                {
                    errorProvider1.SetError(_tbValue, strings.ValueOutsideLimits);
                    bDontClose = true;
                }
                // The mask is range-checked only for Read commands and only when one is entered.
                if (_itemholder != null && _itemholder.command == IDNCOMMAND.Read && !String.IsNullOrEmpty(_tbDataMask.Text) && !CheckValues(_stDatatype, _tbDataMask.Text, _ckbIsList.Checked))
                {
                    errorProvider1.SetError(_tbDataMask, strings.ValueOutsideLimits);
                    bDontClose = true;
                }
                // Bounds are enforced only when the held item has both a minimum and a maximum.
                // Array values are split at commas and each element is checked; text that fails to
                // parse is skipped without an error. For example, with minimum "0" and maximum
                // "100", the value "150" marks the value box and keeps the dialog open.
                if (_itemholder != null && _itemholder.stMinimum != "" && _itemholder.stMaximum != "")
                {
                    string[] values;
                    if (_stDatatype.Contains("array"))
                    {
                        char[] chars = { ',' };
                        values = _tbValue.Text.Split(chars);
                    }
                    else
                    {
                        values = new string[1];
                        values[0] = _tbValue.Text;
                    }
                    for (int i = 0; i < values.Length; i++)
                    {
                        string stValue = values[i];
                        //check for real or lreal
                        if (_stDatatype.Contains("real"))
                        {
                            try
                            {
                                double Minimum = double.Parse(_itemholder.stMinimum);
                                double Maximum = double.Parse(_itemholder.stMaximum);
                                double Value = double.Parse(stValue);
                                if (Value < Minimum || Value > Maximum)
                                {
                                    errorProvider1.SetError(this._tbValue, strings.ValueOutsideLimits);
                                    bDontClose = true;
                                }
                            }
                            catch { }
                        }
                        else
                        {
                            try
                            {
                                long Minimum = Int64.Parse(_itemholder.stMinimum);
                                long Maximum = Int64.Parse(_itemholder.stMaximum);
                                long Value = Int64.Parse(stValue);
                                if (Value < Minimum || Value > Maximum)
                                {
                                    errorProvider1.SetError(this._tbValue, strings.ValueOutsideLimits);
                                    bDontClose = true;
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
            // The dialog closes with OK only when no check raised an error.
            if (!bDontClose)
            {
                Close();
                DialogResult = DialogResult.OK;
            }
        }

        private IDNSelectNode GetNode(int iIndex)
        {
            // Indexes only the top-level view nodes, so child nodes are never returned.
            TreeTableViewNode viewNode = _parametersTree.Nodes[iIndex];
            return _parametersTree.GetModelNode(viewNode) as IDNSelectNode;
        }

        private void SercosIDNSelect_Shown(object sender, EventArgs e)
        {
            // Selecting the node below raises the selection handler, which copies the node's data
            // back into the controls; the flag keeps it from overwriting the value text.
            _bShowActive = true;
            if (_itemholder != null)
            { 
                // Only root nodes are searched, so a held item that matches a child node is not
                // reselected.
                for (int i = 0; i < _parametersTree.Nodes.Count; i++)
                {
                    IDNSelectNode node = GetNode(i);
                    if (node.ItemData.EIDN == _itemholder.EIDN)
                    {
                        TreeTableViewNode viewNode = _parametersTree.GetViewNode(node);// get the TreeTableViewNode corresponding to node
                        if (viewNode != null)
                        {
                            viewNode.Selected = true;// select this node
                        }
                    }
                }
            }
            _bShowActive = false;
        }

        private void _tbValue_TextChanged(object sender, EventArgs e)
        {
            // Hidden value boxes, as in Execute or mappable mode, keep their last error state.
            if (_tbValue.Visible)
            {

                // An empty data type counts as invalid, since the value cannot be checked without
                // one.
                if (String.IsNullOrEmpty(_stDatatype) || !CheckValues(_stDatatype, _tbValue.Text, _ckbIsList.Checked))
                    errorProvider1.SetError(_tbValue, strings.ValueOutsideLimits);
                else
                {
                    errorProvider1.SetError(_tbValue, null);
                }
            }

        }

        private void _tbDataMask_TextChanged(object sender, EventArgs e)
        {
            // An empty or hidden mask clears its error.
            if (!String.IsNullOrEmpty(_tbDataMask.Text) && _tbDataMask.Visible && !CheckValues(_stDatatype, _tbDataMask.Text, _ckbIsList.Checked))
                errorProvider1.SetError(_tbDataMask, strings.ValueOutsideLimits);
            else
            {
                errorProvider1.SetError(_tbDataMask, null);
            }
        }

        /// <summary>
        /// Writes into _itemholder when it is set; SetFormData(IDNITEM) assigns it before any command
        /// radio button is checked.
        /// </summary>
        private void _rbWrite_CheckedChanged(object sender, EventArgs e)
        {
            if (_itemholder != null)
                _itemholder.command = IDNCOMMAND.Write;
            UpdateCommand();
        }

        private void _rbRead_CheckedChanged(object sender, EventArgs e)
        {
            if (_itemholder != null)
                _itemholder.command = IDNCOMMAND.Read;
            UpdateCommand();
        }

        private void _rbExecute_CheckedChanged(object sender, EventArgs e)
        {
            if (_itemholder != null)
                _itemholder.command = IDNCOMMAND.Execute;
            UpdateCommand();
        }

        private void UpdateCommand()
        {
            // With a held item its command decides; without one the Execute radio does. Execute
            // hides value, mask and data type.
            bool bVisible = _itemholder != null ? _itemholder.command != IDNCOMMAND.Execute : !_rbExecute.Checked;
            _lblDataMask.Visible = bVisible;
            _tbDataMask.Visible = bVisible;
            bool bCMDExec = !bVisible;
            _lblValue.Visible = !bCMDExec;
            _tbValue.Visible = !bCMDExec;
            _comboDataType.Visible = !bCMDExec;
            _lblDatatype.Visible = !bCMDExec;
            // Clearing the texts makes sure an Execute command leaves no stale value or mask
            // behind.
            if (bCMDExec)
            {
                _tbDataMask.Text = string.Empty;
                _tbValue.Text = string.Empty;
            }
            // Rechecks the mask so the error mark follows the new visibility.
            _tbDataMask_TextChanged(this, new EventArgs());
        }

        private void _ckbIsList_CheckedChanged(object sender, EventArgs e)
        {
            // Lists allow only the predefined element types; scalars also accept typed type names.
            if (_ckbIsList.Checked)
                this._comboDataType.DropDownStyle = ComboBoxStyle.DropDownList;
            else
                this._comboDataType.DropDownStyle = ComboBoxStyle.DropDown;
            // Switching between list and scalar can change whether the current value text parses,
            // so it is checked again.
            _tbValue_TextChanged(sender, e);
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Releases the designer container, which owns the ErrorProvider.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Designer layout: control texts and positions come from the form resources, and the event
		/// handlers are wired here. The NumericUpDown maximums set here are replaced by the
		/// constructor, which runs after this method.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModuleIDNSelect));
			this._parametersTree = new _3S.ElreVia.Controls.Controls.TreeTableView();
			this._btOK = new System.Windows.Forms.Button();
			this._btCancel = new System.Windows.Forms.Button();
			this._lblIDN = new System.Windows.Forms.Label();
			this._lblValue = new System.Windows.Forms.Label();
			this._numOffset = new System.Windows.Forms.NumericUpDown();
			this._tbName = new System.Windows.Forms.TextBox();
			this._lblName = new System.Windows.Forms.Label();
			this._comboDataType = new System.Windows.Forms.ComboBox();
			this._lblDatatype = new System.Windows.Forms.Label();
			this._numPSet = new System.Windows.Forms.NumericUpDown();
			this._lblSI = new System.Windows.Forms.Label();
			this._numSE = new System.Windows.Forms.NumericUpDown();
			this._lblSE = new System.Windows.Forms.Label();
			this._numSI = new System.Windows.Forms.NumericUpDown();
			this._rbPParam = new System.Windows.Forms.RadioButton();
			this._rbSParam = new System.Windows.Forms.RadioButton();
			this._lblOffset = new System.Windows.Forms.Label();
			this._lblPSet = new System.Windows.Forms.Label();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this._tbValue = new System.Windows.Forms.TextBox();
			this._ckbSupportCC = new System.Windows.Forms.CheckBox();
			this._tbDataMask = new System.Windows.Forms.TextBox();
			this._lblDataMask = new System.Windows.Forms.Label();
			this._rbWrite = new System.Windows.Forms.RadioButton();
			this._rbRead = new System.Windows.Forms.RadioButton();
			this._rbExecute = new System.Windows.Forms.RadioButton();
			this._grpCommand = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this._rbBefore = new System.Windows.Forms.RadioButton();
			this._rbAfter = new System.Windows.Forms.RadioButton();
			this._grpBeforeAfter = new System.Windows.Forms.GroupBox();
			this._ckbIsList = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this._numOffset)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numPSet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numSE)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numSI)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this._grpCommand.SuspendLayout();
			this._grpBeforeAfter.SuspendLayout();
			this.SuspendLayout();
			// 
			// _parametersTree
			// 
			this._parametersTree.AllowColumnReorder = false;
			resources.ApplyResources(this._parametersTree, "_parametersTree");
			this._parametersTree.AutoRestoreSelection = false;
			this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
			this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._parametersTree.DoNotShrinkColumnsAutomatically = false;
			this._parametersTree.ForceFocusOnClick = false;
			this._parametersTree.GridLines = true;
			this._parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._parametersTree.HideSelection = false;
			this._parametersTree.ImmediateEdit = true;
			this._parametersTree.Indent = 20;
			this._parametersTree.KeepColumnWidthsAdjusted = false;
			this._parametersTree.Model = null;
			this._parametersTree.MultiSelect = false;
			this._parametersTree.Name = "_parametersTree";
			this._parametersTree.NoSearchStrings = false;
			this._parametersTree.OnlyWhenFocused = false;
			this._parametersTree.OpenEditOnDblClk = true;
			this._parametersTree.ReadOnly = false;
			this._parametersTree.Scrollable = true;
			this._parametersTree.ShowLines = true;
			this._parametersTree.ShowPlusMinus = true;
			this._parametersTree.ShowRootLines = true;
			this._parametersTree.ToggleOnDblClk = false;
			this._parametersTree.SelectionChanged += new System.EventHandler(this.OnTreeTableViewSelectionChanged);
			// 
			// _btOK
			// 
			resources.ApplyResources(this._btOK, "_btOK");
			this._btOK.Name = "_btOK";
			this._btOK.Click += new System.EventHandler(this._btOK_Click);
			// 
			// _btCancel
			// 
			resources.ApplyResources(this._btCancel, "_btCancel");
			this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btCancel.Name = "_btCancel";
			// 
			// _lblIDN
			// 
			resources.ApplyResources(this._lblIDN, "_lblIDN");
			this._lblIDN.Name = "_lblIDN";
			// 
			// _lblValue
			// 
			resources.ApplyResources(this._lblValue, "_lblValue");
			this._lblValue.Name = "_lblValue";
			// 
			// _numOffset
			// 
			resources.ApplyResources(this._numOffset, "_numOffset");
			this._numOffset.Maximum = new decimal(new int[] {65535, 0, 0, 0});
			this._numOffset.Name = "_numOffset";
			// 
			// _tbName
			// 
			resources.ApplyResources(this._tbName, "_tbName");
			this._tbName.Name = "_tbName";
			// 
			// _lblName
			// 
			resources.ApplyResources(this._lblName, "_lblName");
			this._lblName.Name = "_lblName";
			// 
			// _comboDataType
			// 
			resources.ApplyResources(this._comboDataType, "_comboDataType");
			this._comboDataType.Name = "_comboDataType";
			this._comboDataType.SelectedIndexChanged += new System.EventHandler(this._comboDataType_SelectedIndexChanged);
			this._comboDataType.TextChanged += new System.EventHandler(this._comboDataType_TextChanged);
			// 
			// _lblDatatype
			// 
			resources.ApplyResources(this._lblDatatype, "_lblDatatype");
			this._lblDatatype.Name = "_lblDatatype";
			// 
			// _numPSet
			// 
			resources.ApplyResources(this._numPSet, "_numPSet");
			this._numPSet.Maximum = new decimal(new int[] {65535, 0, 0, 0});
			this._numPSet.Name = "_numPSet";
			// 
			// _lblSI
			// 
			resources.ApplyResources(this._lblSI, "_lblSI");
			this._lblSI.Name = "_lblSI";
			// 
			// _numSE
			// 
			resources.ApplyResources(this._numSE, "_numSE");
			this._numSE.Maximum = new decimal(new int[] {65535, 0, 0, 0});
			this._numSE.Name = "_numSE";
			// 
			// _lblSE
			// 
			resources.ApplyResources(this._lblSE, "_lblSE");
			this._lblSE.Name = "_lblSE";
			// 
			// _numSI
			// 
			resources.ApplyResources(this._numSI, "_numSI");
			this._numSI.Maximum = new decimal(new int[] {65535, 0, 0, 0});
			this._numSI.Name = "_numSI";
			// 
			// _rbPParam
			// 
			resources.ApplyResources(this._rbPParam, "_rbPParam");
			this._rbPParam.Name = "_rbPParam";
			this._rbPParam.UseVisualStyleBackColor = true;
			// 
			// _rbSParam
			// 
			resources.ApplyResources(this._rbSParam, "_rbSParam");
			this._rbSParam.Checked = true;
			this._rbSParam.Name = "_rbSParam";
			this._rbSParam.TabStop = true;
			this._rbSParam.UseVisualStyleBackColor = true;
			// 
			// _lblOffset
			// 
			resources.ApplyResources(this._lblOffset, "_lblOffset");
			this._lblOffset.Name = "_lblOffset";
			// 
			// _lblPSet
			// 
			resources.ApplyResources(this._lblPSet, "_lblPSet");
			this._lblPSet.Name = "_lblPSet";
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// _tbValue
			// 
			resources.ApplyResources(this._tbValue, "_tbValue");
			this._tbValue.Name = "_tbValue";
			this._tbValue.TextChanged += new System.EventHandler(this._tbValue_TextChanged);
			// 
			// _ckbSupportCC
			// 
			resources.ApplyResources(this._ckbSupportCC, "_ckbSupportCC");
			this._ckbSupportCC.Name = "_ckbSupportCC";
			this._ckbSupportCC.UseVisualStyleBackColor = true;
			// 
			// _tbDataMask
			// 
			resources.ApplyResources(this._tbDataMask, "_tbDataMask");
			this._tbDataMask.Name = "_tbDataMask";
			this._tbDataMask.TextChanged += new System.EventHandler(this._tbDataMask_TextChanged);
			// 
			// _lblDataMask
			// 
			resources.ApplyResources(this._lblDataMask, "_lblDataMask");
			this._lblDataMask.Name = "_lblDataMask";
			// 
			// _rbWrite
			// 
			resources.ApplyResources(this._rbWrite, "_rbWrite");
			this._rbWrite.Name = "_rbWrite";
			this._rbWrite.TabStop = true;
			this._rbWrite.UseVisualStyleBackColor = true;
			this._rbWrite.CheckedChanged += new System.EventHandler(this._rbWrite_CheckedChanged);
			// 
			// _rbRead
			// 
			resources.ApplyResources(this._rbRead, "_rbRead");
			this._rbRead.Name = "_rbRead";
			this._rbRead.TabStop = true;
			this._rbRead.UseVisualStyleBackColor = true;
			this._rbRead.CheckedChanged += new System.EventHandler(this._rbRead_CheckedChanged);
			// 
			// _rbExecute
			// 
			resources.ApplyResources(this._rbExecute, "_rbExecute");
			this._rbExecute.Name = "_rbExecute";
			this._rbExecute.TabStop = true;
			this._rbExecute.UseVisualStyleBackColor = true;
			this._rbExecute.CheckedChanged += new System.EventHandler(this._rbExecute_CheckedChanged);
			// 
			// _grpCommand
			// 
			resources.ApplyResources(this._grpCommand, "_grpCommand");
			this._grpCommand.Controls.Add(this._rbRead);
			this._grpCommand.Controls.Add(this._rbExecute);
			this._grpCommand.Controls.Add(this._rbWrite);
			this._grpCommand.Name = "_grpCommand";
			this._grpCommand.TabStop = false;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// _rbBefore
			// 
			resources.ApplyResources(this._rbBefore, "_rbBefore");
			this._rbBefore.Name = "_rbBefore";
			this._rbBefore.TabStop = true;
			this._rbBefore.UseVisualStyleBackColor = true;
			// 
			// _rbAfter
			// 
			resources.ApplyResources(this._rbAfter, "_rbAfter");
			this._rbAfter.Name = "_rbAfter";
			this._rbAfter.TabStop = true;
			this._rbAfter.UseVisualStyleBackColor = true;
			// 
			// _grpBeforeAfter
			// 
			resources.ApplyResources(this._grpBeforeAfter, "_grpBeforeAfter");
			this._grpBeforeAfter.Controls.Add(this._rbBefore);
			this._grpBeforeAfter.Controls.Add(this._rbAfter);
			this._grpBeforeAfter.Name = "_grpBeforeAfter";
			this._grpBeforeAfter.TabStop = false;
			// 
			// _ckbIsList
			// 
			resources.ApplyResources(this._ckbIsList, "_ckbIsList");
			this._ckbIsList.Name = "_ckbIsList";
			this._ckbIsList.UseVisualStyleBackColor = true;
			this._ckbIsList.CheckedChanged += new System.EventHandler(this._ckbIsList_CheckedChanged);
			// 
			// ModuleIDNSelect
			// 
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this._ckbIsList);
			this.Controls.Add(this._grpBeforeAfter);
			this.Controls.Add(this._tbDataMask);
			this.Controls.Add(this._lblDataMask);
			this.Controls.Add(this._parametersTree);
			this.Controls.Add(this._ckbSupportCC);
			this.Controls.Add(this._tbValue);
			this.Controls.Add(this._lblPSet);
			this.Controls.Add(this._lblOffset);
			this.Controls.Add(this._rbSParam);
			this.Controls.Add(this._rbPParam);
			this.Controls.Add(this._numSI);
			this.Controls.Add(this._lblSE);
			this.Controls.Add(this._numSE);
			this.Controls.Add(this._numPSet);
			this.Controls.Add(this._lblSI);
			this.Controls.Add(this._comboDataType);
			this.Controls.Add(this._lblDatatype);
			this.Controls.Add(this._lblName);
			this.Controls.Add(this._tbName);
			this.Controls.Add(this._numOffset);
			this.Controls.Add(this._lblValue);
			this.Controls.Add(this._lblIDN);
			this.Controls.Add(this._btCancel);
			this.Controls.Add(this._btOK);
			this.Controls.Add(this._grpCommand);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ModuleIDNSelect";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Shown += new System.EventHandler(this.SercosIDNSelect_Shown);
			((System.ComponentModel.ISupportInitialize)(this._numOffset)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numPSet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numSE)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numSI)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this._grpCommand.ResumeLayout(false);
			this._grpCommand.PerformLayout();
			this._grpBeforeAfter.ResumeLayout(false);
			this._grpBeforeAfter.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
    }
}
