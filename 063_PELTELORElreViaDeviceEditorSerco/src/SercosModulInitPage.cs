/*
 * Shows the Sercos III initialization parameters (IDN items) of one connector as a tree with three
 * root rows, one each for init phases 2, 3 and 4, and lets the user add, edit, delete and reorder
 * them. Reload reads the three phase lists through Sercos3ConfigHelper into a fresh tree model,
 * and Save writes them back phase by phase. Before saving, the editor's proprietary parameter sets
 * are merged in. Reload needs Editor, ConnectorEditorFrame and ConnectorId to be set first. A
 * parameter change reported by the frame only sets _bReload, and the next Paint runs Reload.
 * _bChanged, _bReloadActive and the per-phase lists are shared between the edit handlers, Reload
 * and Save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using DeviceObject = _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	[AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/_serc_edt_module_general.htm")]
	[AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/Sercos3_module_parameter.htm")] 
	public class SercosModulInitPage : System.Windows.Forms.UserControl, IEditorPage, IEditorPageAppearance3
	{
        #region Members

        /// <summary>
        /// Supplies Conditions.Parameters, the proprietary parameter sets that Reload fills from
        /// the configuration and Save writes back, plus the ParameterChange flag that Save checks.
        /// </summary>
        private Sercos3BaseEditor _editor;
		private IConnectorEditorFrame				_ParentFrame;
		/// <summary>
		/// Passed with the frame's GetConnector. Reads use false; SetProjectChange and Save use
		/// true, and a null result there blocks the change.
		/// </summary>
		private int								_ConnectorId;

		private SercosModulInitConfigModel			_model;
		/// <summary>
		/// Set by the frame's ParameterChanged event and consumed by the Paint handler, so a burst
		/// of changes costs one Reload.
		/// </summary>
		private bool								_bReload;
		/// <summary>
		/// True only while Reload runs, so model events fired during rebuilding go through
		/// SetProjectChange without marking the page changed.
		/// </summary>
		private bool								_bReloadActive;

		/// <summary>
		/// Set by SetProjectChange for every accepted edit and cleared at the end of Save; it is
		/// one of the three flags that let Save write anything.
		/// </summary>
		private bool								_bChanged;

		/// <summary>
		/// Set after an inline edit is accepted so that the KeyUp of the key that ended the edit is
		/// swallowed once, instead of being taken as Delete.
		/// </summary>
		private bool								_bEditAccepted;
		/// <summary>
		/// Root rows for phases 2, 3 and 4 with ItemData.uiLine 1, 2 and 3. Each root's uiLine is
		/// its tree index plus one, which SelectNode and the move handlers rely on.
		/// </summary>
		private IDNNode								_nodePhase2;
		private IDNNode								_nodePhase3;
		private IDNNode								_nodePhase4;

		/// <summary>
		/// Lists read from the configuration at the last Reload. Reload and Save copy them before
		/// matching, so these lists keep their items.
		/// </summary>
		private ArrayList							_arrayPhase2;
		private ArrayList							_arrayPhase3;
		private ArrayList							_arrayPhase4;

		/// <summary>
		/// Expanded state of each root row, indexed by root position, captured by SaveExpanded
		/// before a structural change and reapplied by RestoreExpanded.
		/// </summary>
		private bool[]								_bExpanded;
		private Sercos3ConfigHelper					confighelper;
		protected bool								_bIsOnline = false;
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button _btMoveDown;
		private System.Windows.Forms.Button _btMoveUp;
		private System.Windows.Forms.Button _btDelete;
		private System.Windows.Forms.Button _btEdit;
		private System.Windows.Forms.Button _btAdd;
		private System.Windows.Forms.Button button6;
		private System.Windows.Forms.Button button7;
		private System.Windows.Forms.Button button8;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.Button button9;
		private System.Windows.Forms.Button button10;
		private TreeTableView _parametersTree;
        private UserParameterControl _usrParameterControl;
        private SplitContainer _splitContainer;

		#endregion

		#region Constructor

		public SercosModulInitPage()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}	
		#endregion	

        public Sercos3BaseEditor Editor
        {
            set
            {
                _editor = value;
            }
            get
            {
                return _editor;
            }
        }

		/// <summary>
		/// parent connector editor frame
		/// </summary>
		public IConnectorEditorFrame ConnectorEditorFrame 
		{
			get { 
				return _ParentFrame; }
			set { 
				// Assigning a frame stores it and subscribes _ehParameterChanged; assigning null
				// while a frame is stored removes that subscription.
				if(value == null && _ParentFrame != null)
				{
					_ParentFrame.ParameterChanged -= new _3S.ElreVia.DeviceObject.ParameterChangedEventHandler(this._ehParameterChanged);
				}
				else
				{
					_ParentFrame = value; 
					_ParentFrame.ParameterChanged += new _3S.ElreVia.DeviceObject.ParameterChangedEventHandler(this._ehParameterChanged);			
				}
			}
		}
		/// <summary>
		/// referenced connector id
		/// </summary>
		public int ConnectorId 
		{
			get { 
				return _ConnectorId; }
			set { 
				_ConnectorId = value; }
		}

	
		/// <summary>
		/// the control displaying the page
		/// </summary>
		public Control Control
		{
			get
			{
				return this;
			}
		}

		public Icon Icon
		{
			get { return null; }
		}

		/// <summary>
		/// the page name, or null if none possible
		/// </summary>
		public string PageName 
		{
			get { return strings.Sercos3ModulInitPageName; }
		}

		/// <summary>
		/// Only flags the reload; the work happens in SercosModulInitPage_Paint.
		/// </summary>
		private void _ehParameterChanged(object sender, _3S.ElreVia.DeviceObject.ParameterChangedEventArgs e)
		{
			_bReload = true;
		}

		private void AdjustColumnWidths()
		{
			for(int i=0; i< _parametersTree.Columns.Count; i++)
			{
				_parametersTree.AdjustColumnWidth(i,true);
			}
		}
		/// <summary>
		/// Rebuilds the whole page. It creates a new model, adds the three phase roots and their
		/// children, and expands the tree. It then sets the split panels, showing the tree when the
		/// helper lists available IDNs and showing the user parameter panel when proprietary sets
		/// exist and at least one matches a configured item.
		/// </summary>
		public void Reload()
		{
			_bReloadActive = true;

			_3S.ElreVia.DeviceObject.IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);

			confighelper = new Sercos3ConfigHelper(connector);

			// A new model on every call discards all earlier tree nodes and any unsaved tree
			// edits.
			_model = new SercosModulInitConfigModel(_parametersTree,SercosIIIAdaption.HideErrorColumns);
			_parametersTree.Model = _model;

			// The root rows are numbered 1 to 3 here; child rows are numbered by position within
			// their root.
			IDNITEM item = new IDNITEM();
			item.stName = strings.InitPhase2;
			item.uiLine = (uint)1;
			_nodePhase2 = _model.AddIDNRootNode(item);

			item = new IDNITEM();
			item.stName = strings.InitPhase3;
			item.uiLine = (uint)2;
			_nodePhase3 = _model.AddIDNRootNode(item);

			item = new IDNITEM();
			item.stName = strings.InitPhase4;
			item.uiLine = (uint)3;
			_nodePhase4 = _model.AddIDNRootNode(item);

			_arrayPhase2 = confighelper.GetParametersPhase2();
			_arrayPhase3 = confighelper.GetParametersPhase3();
			_arrayPhase4 = confighelper.GetParametersPhase4();

			try
			{
				if(_arrayPhase2 != null)
				{
					for(int j=0; j<_arrayPhase2.Count; j++)
					{
						IDNITEM item2 = (IDNITEM)_arrayPhase2[j];
                        // Items with IDN1830 or IDN1101 are left out of the phase 2 tree; the
                        // phase 3 and 4 lists are shown unfiltered.
                        if ((item2.EIDN.uiIDN != Sercos3Constants.IDN1830) && (item2.EIDN.uiIDN != Sercos3Constants.IDN1101))
                        {
                            _model.AddIDNChild(item2, _nodePhase2);
                        }
					}
				}

				if(_arrayPhase3 != null)
				{
					for(int j=0; j<_arrayPhase3.Count; j++)
					{
						_model.AddIDNChild((IDNITEM)_arrayPhase3[j], _nodePhase3);
					}
				}

				if(_arrayPhase4 != null)
				{
					for(int j=0; j<_arrayPhase4.Count; j++)
					{
						_model.AddIDNChild((IDNITEM)_arrayPhase4[j], _nodePhase4);
					}
				}

 			}
			catch(Exception )
			{
			}

			_parametersTree.ExpandAll();
			AdjustColumnWidths();

            if (_parametersTree.TopNode != null)
            {
                try
                {
                    _parametersTree.TopNode.Selected = true;
                }
                catch { }
            }

            // The first decision on the tree panel; it is overridden further down when no
            // proprietary set matched.
            if (confighelper.GetAvailableIDN().Count > 0)
                _splitContainer.Panel1Collapsed = false;
            else
                _splitContainer.Panel1Collapsed = true;

            // Collects each proprietary set that matched a configured item. A set can be added
            // once per phase, up to three times, and only the count is used.
            List<SercosPropritaryParameterSet> lstParams = new List<SercosPropritaryParameterSet>();
            if (_editor.Conditions.Parameters.Count > 0)
            {
                // Copies of the phase lists, because GetConfigPropritaryValue removes matched
                // items and _arrayPhase2 to _arrayPhase4 must stay intact for Save.
                ArrayList array2list = new ArrayList();
                ArrayList array3list = new ArrayList();
                ArrayList array4list = new ArrayList();

                if (_arrayPhase2 != null)
                    array2list.AddRange(_arrayPhase2);
                if (_arrayPhase3 != null)
                    array3list.AddRange(_arrayPhase3);
                if (_arrayPhase4 != null)
                    array4list.AddRange(_arrayPhase4);

                foreach (SercosPropritaryParameterSet paramSet in _editor.Conditions.Parameters)
                {
                    if (GetConfigPropritaryValue(array2list, paramSet))
                    {
                        lstParams.Add(paramSet);
                    }
                    if (GetConfigPropritaryValue(array3list, paramSet))
                    {
                        lstParams.Add(paramSet);
                    }
                    if (GetConfigPropritaryValue(array4list, paramSet))
                    {
                        lstParams.Add(paramSet);
                    }
                }
                _splitContainer.Panel2Collapsed = false;
                _usrParameterControl.Editor = _editor;
                _usrParameterControl.Reload();

            }
            else
            {
                _splitContainer.Panel2Collapsed = true;
            }
            // With nothing matched, the tree panel is forced visible and the user parameter panel
            // hidden. For example, two proprietary sets that match no configured IDN give Panel1
            // shown and Panel2 collapsed, whatever was decided above.
            if (lstParams.Count == 0)
            {
                _splitContainer.Panel1Collapsed = false;
                _splitContainer.Panel2Collapsed = true;

            }
			_bReloadActive = false;

		}

        /// <summary>
        /// Finds the first item in the list whose EIDN equals the set's EIDN in binary form, or,
        /// when the item has a nonzero SI, matches it by CompareWithoutSI. The item's value is
        /// copied into the set and the item is removed from the list, so the same item cannot feed
        /// a later set. Returns false for a null list or no match.
        /// </summary>
        private bool GetConfigPropritaryValue(ArrayList array, SercosPropritaryParameterSet parameter)
        {
            if (array != null)
            {
                for (int j = 0; j < array.Count; j++)
                {
                    IDNITEM item2 = (IDNITEM)array[j];
                    if (item2.EIDN.Bin == parameter.EIDN.Bin || (item2.EIDN.uiSI != 0 && item2.EIDN.CompareWithoutSI(parameter.EIDN)))
                    {
                        parameter.SetValue(item2.stValue);
                        array.Remove(item2);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The save direction of GetConfigPropritaryValue. For each parameter set, the first
        /// matching item in configarray takes the set's current value and moves into newarray. The
        /// break stops the loop right after the removal, so the shifted indexes are never used.
        /// </summary>
        private void PropritaryValue(ArrayList configarray, ArrayList newarray, List<SercosPropritaryParameterSet> parameters)
        {
            foreach (SercosPropritaryParameterSet paraitem in parameters)
            {
                if (configarray != null)
                {
                    for (int j = 0; j < configarray.Count; j++)
                    {
                        IDNITEM item2 = (IDNITEM)configarray[j];
                        if (item2.EIDN.Bin == paraitem.EIDN.Bin || (item2.EIDN.uiSI != 0 && item2.EIDN.CompareWithoutSI(paraitem.EIDN)))
                        {
                            item2.stValue = paraitem.GetValue;
                            newarray.Add(item2);
                            configarray.Remove(item2);
                            break;
                        }
                    }
                }
            }
        }


		/// <summary>
		/// Appends each child item of a phase root to idnList in tree order, skipping items the
		/// list already contains. Items already moved in by PropritaryValue are therefore not
		/// duplicated and stay ahead of the tree items. A null child ends the walk early.
		/// </summary>
		private void SaveIDNList(ArrayList idnList, IDNNode main)
		{
			for(int i=0; i<main.ChildCount; i++)
			{
				IDNNode child = (IDNNode)main.GetChild(i);
				if(child == null)
				{
					return;
				}
				IDNITEM item = child.ItemData;
				if(!idnList.Contains(item))
				{
					idnList.Add(item);
				}
			}
		}

		/// <summary>
		/// Writes only when the tree, the user parameter control or the editor's conditions report
		/// a change. Each phase's save list starts with the configured items that match a
		/// proprietary set, carrying the set's value. SaveIDNList then adds that phase root's
		/// children, and the result goes to the matching SaveParametersPhase call.
		/// </summary>
		public void Save(bool bCommit)
		{
            if (_bChanged || _usrParameterControl.Change || _editor.Conditions.ParameterChange)
            {
                if (confighelper != null)
                {
                    List<SercosPropritaryParameterSet> params2save = _editor.Conditions.Parameters;

                    // Requested with true, as for any change; the connector passed to the helper
                    // is this one, not the one read in Reload.
                    _3S.ElreVia.DeviceObject.IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                    ArrayList array2Save = new ArrayList();
                    ArrayList array3Save = new ArrayList();
                    ArrayList array4Save = new ArrayList();

                    ArrayList array2list = new ArrayList();
                    ArrayList array3list = new ArrayList();
                    ArrayList array4list = new ArrayList();

                    if (_arrayPhase2 != null)
                        array2list.AddRange(_arrayPhase2);
                    if (_arrayPhase3 != null)
                        array3list.AddRange(_arrayPhase3);
                    if (_arrayPhase4 != null)
                        array4list.AddRange(_arrayPhase4);

                    PropritaryValue(array2list, array2Save, params2save);
                    PropritaryValue(array3list, array3Save, params2save);
                    PropritaryValue(array4list, array4Save, params2save);

                    // GetNode(0), GetNode(1) and GetNode(2) are the phase 2, 3 and 4 roots,
                    // because Reload adds them in that order.
                    SaveIDNList(array2Save, GetNode(0));
                    confighelper.SaveParametersPhase2(connector, array2Save);

                    SaveIDNList(array3Save, GetNode(1));
                    confighelper.SaveParametersPhase3(connector, array3Save);

                    SaveIDNList(array4Save, GetNode(2));
                    confighelper.SaveParametersPhase4(connector, array4Save);


                    _bChanged = false;
                }
            }
		}

		/// <summary>
		/// Returns the model node of the first selected row, or null when nothing is selected.
		/// </summary>
		private IDNNode GetSelectedNode()
		{
			if(_parametersTree.SelectedNodes.Count == 0)
			{
				return null;
			}
			TreeTableViewNode viewNode = _parametersTree.SelectedNodes[0];
			return _parametersTree.GetModelNode(viewNode) as IDNNode;
		}

		/// <summary>
		/// Returns null rather than an empty array when nothing is selected; callers test for null.
		/// The array follows the tree's selection order.
		/// </summary>
		private IDNNode[] GetSelectedNodes()
		{
			if(_parametersTree.SelectedNodes.Count == 0)
			{
				return null;
			}
			IDNNode[] nodes = new IDNNode[(int)_parametersTree.SelectedNodes.Count];
			for(int i=0; i<_parametersTree.SelectedNodes.Count; i++)
			{
				nodes[i] =  (IDNNode)_parametersTree.GetModelNode(_parametersTree.SelectedNodes[i]);
			}
			return nodes;
		}

		private int GetNodeCount()
		{
			return _parametersTree.Nodes.Count;
		}

		/// <summary>
		/// Returns the root node at the given tree index, or null when the index is out of range,
		/// since the exception is swallowed.
		/// </summary>
		private IDNNode GetNode(int iIndex)
		{
			try
			{
				TreeTableViewNode viewNode = _parametersTree.Nodes[iIndex];
				return _parametersTree.GetModelNode(viewNode) as IDNNode;
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// Renumbers the children of every root as 1, 2, 3 and so on in their current order. It
		/// must run after any insert, remove or move between roots, because selection and the move
		/// handlers find a child by uiLine minus one.
		/// </summary>
		private void ChangeLineNumbers()
		{
			for(int i=0; i<this.GetNodeCount(); i++)
			{
				IDNNode main = GetNode(i);
				for(int j=0; j<main.ChildCount; j++)
				{
					IDNNode node = (IDNNode)main.GetChild(j);
					node.ItemData.uiLine = (uint)(j+1);
				}
			}
			_model.Invalidate();
		}

		/// <summary>
		/// Add needs only a selection, since a root row means appending to that phase. Edit, Delete
		/// and the move buttons also need the selection to be a child row.
		/// </summary>
		private void SwitchOnOffButtons()
		{
			IDNNode node = GetSelectedNode();
			bool bOn = (node != null);
			_btAdd.Enabled = bOn;
			if(node != null)
			{
				// no phase selected
				if(node.Parent == null)
				{
					bOn = false;
				}
			}
			_btDelete.Enabled = bOn;
			_btEdit.Enabled = bOn;
			_btMoveDown.Enabled = bOn;
			_btMoveUp.Enabled = bOn;
		}

		/// <summary>
		/// In online mode the buttons keep their state, as the tree is read-only then.
		/// </summary>
		private void OnTreeTableViewSelectionChanged(object sender, EventArgs e)
		{
			if (!_bIsOnline)
				SwitchOnOffButtons();
		}

		/// <summary>
		/// Clears every selection and then selects one row. With a parent, the root is found at
		/// parent.uiLine minus one and its child at iIndex. For example, parent phase 3 (uiLine 2)
		/// with iIndex 1 selects the second child of root 1. With a null parent, root iIndex is
		/// selected. Out-of-range positions select nothing.
		/// </summary>
		private void SelectNode(IDNNode parent, int iIndex)
		{
			try
			{
				for(int i=0; i<_parametersTree.Nodes.Count; i++)
				{
					if(_parametersTree.Nodes[i].Selected)
					{
						_parametersTree.Nodes[i].Selected = false;
					}
					IDNNode main = GetNode(i);
					for(int j=0; j<main.ChildCount; j++)
					{
						IDNNode node = (IDNNode)main.GetChild(j);
						if(node != null)
						{
							TreeTableViewNode viewNode = _parametersTree.GetViewNode(node);
							if(viewNode != null)
							{
								if(viewNode.Selected)
								{
									viewNode.Selected = false;
								}
							}
						}
					}
				}

				if(parent != null)
				{
					int itemNumber = (int)parent.ItemData.uiLine-1;
					if(itemNumber >=0 && itemNumber < _parametersTree.Nodes.Count)
					{
						IDNNode main = GetNode(itemNumber);
						if(main != null)
						{
							if(iIndex >= 0 && iIndex < main.ChildCount)
							{
								IDNNode node = (IDNNode)main.GetChild(iIndex);
								if(node != null)
								{
									TreeTableViewNode viewNode = _parametersTree.GetViewNode(node);
									if(viewNode != null)
									{
										viewNode.Selected = true;
										viewNode.EnsureVisible(0);
									}
								}
							}
						}
					}
				}
				else
				{
					if(_parametersTree.Nodes.Count > iIndex)
					{
						_parametersTree.Focus();
						_parametersTree.Nodes[iIndex].Selected = true;
						_parametersTree.Nodes[iIndex].EnsureVisible(0);
					}
				}
				SwitchOnOffButtons();
			}
			catch
			{
				SwitchOnOffButtons();
			}
		}

		/// <summary>
		/// Same lookup as SelectNode without clearing first, so the move handlers can rebuild a
		/// multi-row selection one node at a time.
		/// </summary>
		private void SelectNodeMultiple(IDNNode parent, int iIndex)
		{
			try
			{
				if(parent != null)
				{
					int itemNumber = (int)parent.ItemData.uiLine-1;
					if(itemNumber >=0 && itemNumber < _parametersTree.Nodes.Count)
					{
						IDNNode main = GetNode(itemNumber);
						if(main != null)
						{
							if(iIndex >= 0 && iIndex < main.ChildCount)
							{
								IDNNode node = (IDNNode)main.GetChild(iIndex);
								if(node != null)
								{
									TreeTableViewNode viewNode = _parametersTree.GetViewNode(node);
									if(viewNode != null)
									{
										viewNode.Selected = true;
										viewNode.EnsureVisible(0);
									}
								}
							}
						}
					}
				}
				else
				{
					if(_parametersTree.Nodes.Count > iIndex)
					{
						_parametersTree.Focus();
						_parametersTree.Nodes[iIndex].Selected = true;
						_parametersTree.Nodes[iIndex].EnsureVisible(0);
					}
				}
				SwitchOnOffButtons();
			}
			catch
			{
				SwitchOnOffButtons();
			}
		}



		// returns true if the project may be changed
		private bool SetProjectChange()
		{
			if(!_bReloadActive)
			{
				if(ConnectorEditorFrame.GetConnector(ConnectorId, true) != null)
				{						
					_bChanged = true;
					return true;
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Marks the change and arms _bEditAccepted for the KeyUp handler.
		/// </summary>
		private void _parametersTree_AfterEditAccepted(object sender, _3S.ElreVia.Controls.Controls.TreeTableViewEditEventArgs e)
		{		
			SetProjectChange();
			_bEditAccepted = true;
		}

		/// <summary>
		/// Opens the IDN selection dialog and inserts the chosen items into the selected phase. A
		/// root row appends the items; a child row inserts them at that child's position. It then
		/// renumbers, reselects and restores expansion.
		/// </summary>
		private void _btAdd_Click(object sender, System.EventArgs e)
		{
			IDNNode selectedNode = GetSelectedNode();
			// Root uiLine plus one, giving 2, 3 or 4 for the three phase roots. A child row uses
			// its parent's uiLine, so children of the phase 3 root (uiLine 2) also give 3.
			int iSmalllestLine = (int)selectedNode.ItemData.uiLine + 1;
			if(selectedNode.Parent != null)
			{
				iSmalllestLine = (int)((IDNNode)selectedNode.Parent).ItemData.uiLine + 1;
			}

            ModuleIDNSelect dlg;
            // A SercosSlaveInitPage subclass gets the slave dialog; this page gets the module
            // dialog.
            if(this is SercosSlaveInitPage)
            {
                dlg = new SlaveIDNSelect();
            }
            else
            {
                dlg = new ModuleIDNSelect();
            }

			dlg.LoadObjectDirectory(
				ConnectorEditorFrame.GetConnector(ConnectorId, false), 
				false, iSmalllestLine);

			IDNITEM item = new IDNITEM();

            DeviceObject.IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);

            // The last argument is true when the connector's module type is not SERCOSSLAVE_TYPE.
            dlg.SetFormData(item,SercosIIIAdaption.SelectOnlyIDNFromDirectory,(connector.ModuleType != Sercos3Constants.SERCOSSLAVE_TYPE));

			// SetProjectChange runs only after OK; when it returns false, the chosen items are
			// dropped.
			if(dlg.ShowDialog(this) == DialogResult.OK && SetProjectChange())
			{
				SaveExpanded();
				int num = dlg.GetNumberSelected();
				if(num > 1)
				{
					IDNITEM[] items = new IDNITEM[num];
					dlg.GetFormData(items);

					for(int i=0; i<items.Length; i++)
					{
						if(selectedNode != null)
						{
							if(selectedNode.Parent == null)
							{
								// The uiLine set here is temporary; ChangeLineNumbers below
								// replaces it with the real position.
								items[i].uiLine = (uint)(this.GetNodeCount() + 1);
								_model.AddIDNChild(items[i], selectedNode);
							}
							else
							{
								items[i].uiLine = selectedNode.ItemData.uiLine;
                                _model.InsertIDNChild((int)items[i].uiLine - 1, items[i], (IDNNode)selectedNode.Parent);
							}
						}
					}
				}
				else
				{
					dlg.GetFormData(item);
					if(selectedNode != null)
					{
						if(selectedNode.Parent == null)
						{
							item.uiLine = (uint)(this.GetNodeCount() + 1);
							_model.AddIDNChild(item, selectedNode);
						}
						else
						{
							item.uiLine = selectedNode.ItemData.uiLine;
                            _model.InsertIDNChild((int)item.uiLine - 1, item, (IDNNode)selectedNode.Parent);
						}
					}
				}
				// Renumbering comes before SelectNode, which locates the row by uiLine.
				ChangeLineNumbers();
				SelectNode((IDNNode)selectedNode.Parent, (int)item.uiLine - 1); 
				RestoreExpanded();
			}
			_parametersTree.Focus();
		}

		/// <summary>
		/// Double-clicking opens the edit dialog only for child rows; root rows cannot be edited.
		/// </summary>
		private void _parametersTree_DoubleClick(object sender, System.EventArgs e)
		{
			if (!_bIsOnline)
			{
				IDNNode selectedNode = GetSelectedNode();
				if (selectedNode != null && selectedNode.Parent != null)
				{
					_btEdit_Click(sender, e);
				}
			}
		}

		/// <summary>
		/// Delete on the tree acts like the Delete button, except directly after an accepted inline
		/// edit, when the key release is consumed once.
		/// </summary>
		private void _parametersTree_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (!_bIsOnline)
			{
				if (_bEditAccepted)
				{
					_bEditAccepted = false;
					return;
				}
				if (e.KeyCode == Keys.Delete)
				{
					_btDelete_Click(sender, new EventArgs());

				}
			}
		}

		/// <summary>
		/// Enter opens the edit dialog and is marked handled so the tree does not process it as
		/// well.
		/// </summary>
		private void _parametersTree_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar == '\r')
			{
				if (!_bIsOnline)
				{
					_btEdit_Click(sender, new EventArgs());
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Edits the selected row's item in place. The dialog writes into the same IDNITEM object,
		/// and RaiseChanged inside Begin/EndUpdate refreshes that row. Nothing is renumbered, since
		/// position does not change.
		/// </summary>
		private void _btEdit_Click(object sender, System.EventArgs e)
		{
			IDNNode selectedNode = GetSelectedNode();
			if(selectedNode != null)
			{
				IDNITEM item = selectedNode.ItemData;
				int iSmalllestLine = (int)selectedNode.ItemData.uiLine + 1;
				if(selectedNode.Parent != null)
				{
					iSmalllestLine = (int)((IDNNode)selectedNode.Parent).ItemData.uiLine + 1;
				}

                ModuleIDNSelect dlg;
                if (this is SercosSlaveInitPage)
                {
                    dlg = new SlaveIDNSelect();
                }
                else
                {
                    dlg = new ModuleIDNSelect();
                }

                dlg.LoadObjectDirectory(
                    ConnectorEditorFrame.GetConnector(ConnectorId, false),
                    false, iSmalllestLine);

                DeviceObject.IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);
                dlg.SetFormData(item,SercosIIIAdaption.SelectOnlyIDNFromDirectory,(connector.ModuleType != Sercos3Constants.SERCOSSLAVE_TYPE));

				if(dlg.ShowDialog() == DialogResult.OK && SetProjectChange())
				{
					dlg.GetFormData(item);
					try
					{
						_parametersTree.BeginUpdate();
						_model.RaiseChanged(selectedNode);
					}
					finally
					{
						_parametersTree.EndUpdate();
					}
				}
				_parametersTree.Focus();
			}
		}

		/// <summary>
		/// Any failure leaves the previous snapshot in place.
		/// </summary>
		private void SaveExpanded()
		{
			try
			{
				_bExpanded = new bool[_parametersTree.Nodes.Count];
				for(int i=0; i<_parametersTree.Nodes.Count; i++)
				{
					_bExpanded[i] = _parametersTree.Nodes[i].Expanded;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Assumes the root count has not grown since SaveExpanded; an index beyond the snapshot
		/// throws, and the swallowed exception stops restoring.
		/// </summary>
		private void RestoreExpanded()
		{
			try
			{
				for(int i=0; i<_parametersTree.Nodes.Count; i++)
				{
					if(_bExpanded[i])
					{
						_parametersTree.Nodes[i].Expand();
					}
					else
					{
						_parametersTree.Nodes[i].Collapse();
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Refuses the whole deletion if any root row is selected. After the Yes prompt and
		/// SetProjectChange, it removes the nodes, renumbers, and selects the row at the first
		/// removed node's former line. SelectNode's range checks and catch handle a position that
		/// no longer exists.
		/// </summary>
		private void _btDelete_Click(object sender, System.EventArgs e)
		{
			IDNNode[] selectedNodes = GetSelectedNodes();
			if(selectedNodes != null)
			{
				for(int i=0; i<selectedNodes.Length; i++)
				{
					if(selectedNodes[i].Parent == null)
					{
						return;
					}
				}

				SaveExpanded();
				if(APEnvironment.MessageService.Prompt(strings.DeleteLine, PromptChoice.YesNo,
					 PromptResult.Yes, "DeleteLine") == PromptResult.Yes)	
				{
					if (SetProjectChange())
					{
						for (int i = 0; i < selectedNodes.Length; i++)
						{
							_model.RemoveNode(selectedNodes[i]);
						}
						ChangeLineNumbers();
						SelectNode((IDNNode)selectedNodes[0].Parent, (int)selectedNodes[0].ItemData.uiLine - 1);
						RestoreExpanded();
					}
				}
			}
		}

		private void _btMoveUp_Click(object sender, System.EventArgs e)
		{
			IDNNode[] selectedNodes = GetSelectedNodes();
			if(selectedNodes != null)
			{
				if (SetProjectChange())
				{
					SaveExpanded();
					for (int j = 0; j < selectedNodes.Length; j++)
					{
						IDNNode selectedNode = selectedNodes[j];

						if (selectedNode != null)
						{
							if (selectedNode.Parent != null)
							{
								IDNNode main = (IDNNode)selectedNode.Parent;
								IDNITEM item = selectedNode.ItemData;
								if (item.uiLine > 1)
								{
									IDNNode node2Switch = (IDNNode)main.GetChild((int)item.uiLine - 2);
									if (node2Switch == null)
									{
										return;
									}
									// The swap changes only the two uiLine values; the tree order
									// changes through the model sort that follows.
									node2Switch.ItemData.uiLine++;
									item.uiLine--;

									_model.Sort(null, true, new ComparerNode());
								}
								else if(main.ItemData.uiLine > 1)
								{
									IDNNode main2 = GetNode((int)main.ItemData.uiLine - 2);
									int newMainPosition = (int)main2.ItemData.uiLine + 1;
									if ((!item.bPhase2Writeable && newMainPosition == 2)
										|| (!item.bPhase3Writeable && newMainPosition == 3)
										|| (!item.bPhase4Writeable && newMainPosition == 4))
									{
										// Returning here keeps any moves already made for earlier
										// selected nodes, and skips restoring expansion and
										// reselecting.
										APEnvironment.MessageService.Error(strings.MoveNotAllowed, "MoveNotAllowed");
										return;
									}

									_model.RemoveNode(selectedNode);
									_model.AddIDNChild(item, main2);
									ChangeLineNumbers();
								}
							}
						}
					}
					RestoreExpanded();

					// Root rows are deselected and each moved node is selected again at its new
					// uiLine, so a multi-row selection survives the move.
					for (int i = 0; i < _parametersTree.Nodes.Count; i++)
					{
						if (_parametersTree.Nodes[i].Selected)
						{
							_parametersTree.Nodes[i].Selected = false;
						}
					}
					for (int j = 0; j < selectedNodes.Length; j++)
					{
						IDNITEM item2 = selectedNodes[j].ItemData;
						if (item2 != null)
						{
							IDNNode parent = (IDNNode)selectedNodes[j].Parent;
							SelectNodeMultiple(parent, (int)item2.uiLine - 1);

						}
					}
				}
			}
		}

		private void _btMoveDown_Click(object sender, System.EventArgs e)
		{
			IDNNode[] selectedNodes = GetSelectedNodes();
			if(selectedNodes != null)
			{
				if (SetProjectChange())
				{
					SaveExpanded();
					for (int j = selectedNodes.Length - 1; j >= 0; j--)
					{
						IDNNode selectedNode = selectedNodes[j];

						if (selectedNode != null)
						{
							if (selectedNode.Parent != null)
							{
								IDNNode main = (IDNNode)selectedNode.Parent;
								IDNITEM item = selectedNode.ItemData;
								if (item.uiLine < main.ChildCount)
								{
									IDNNode node2Switch = (IDNNode)main.GetChild((int)item.uiLine);
									if (node2Switch == null)
									{
										return;
									}
									node2Switch.ItemData.uiLine--;
									item.uiLine++;

									_model.Sort(null, true, new ComparerNode());

								}
								else if(main.ItemData.uiLine < this._parametersTree.Nodes.Count)
								{
									IDNNode main2 = GetNode((int)main.ItemData.uiLine);
									int newMainPosition = (int)main2.ItemData.uiLine + 1;
									if ((!item.bPhase2Writeable && newMainPosition == 2)
										|| (!item.bPhase3Writeable && newMainPosition == 3)
										|| (!item.bPhase4Writeable && newMainPosition == 4))
									{
										APEnvironment.MessageService.Error(strings.MoveNotAllowed, "MoveNotAllowed");
										return;
									}
									_model.RemoveNode(selectedNode);
									_model.InsertIDNChild(0, item, main2);
									ChangeLineNumbers();
								}
							}
						}
					}
					RestoreExpanded();

					for (int i = 0; i < _parametersTree.Nodes.Count; i++)
					{
						if (_parametersTree.Nodes[i].Selected)
						{
							_parametersTree.Nodes[i].Selected = false;
						}
					}
					for (int j = 0; j < selectedNodes.Length; j++)
					{
						IDNITEM item2 = selectedNodes[j].ItemData;
						if (item2 != null)
						{
							IDNNode parent = (IDNNode)selectedNodes[j].Parent;
							SelectNodeMultiple(parent, (int)item2.uiLine - 1);
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs a deferred reload on the first paint after a parameter change. The flag is cleared
		/// after Reload, so a change reported during Reload is dropped as well.
		/// </summary>
		private void SercosModulInitPage_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if(_bReload)
			{
				Reload();
				_bReload = false;
			}

		}
		public string PageIdentifier
		{
			get { return Sercos3Constants.SERCOSIIIMODULEINITPAGE; }
		}

		/// <summary>
		/// A new list on each call, holding the tree and the user parameter control.
		/// </summary>
		public System.Collections.Generic.IList<Control> OnlineModeExcludeList
		{
			get 
			{
                System.Collections.Generic.List<Control> list = new System.Collections.Generic.List<System.Windows.Forms.Control>();
                list.Add(_parametersTree);
                list.Add(_usrParameterControl);
                return list;
			}
		}
		/// <summary>
		/// Switches both editing controls to read-only together. The stored flag also makes the
		/// selection, double-click and key handlers ignore input.
		/// </summary>
		public bool IsOnline
		{
			set 
			{
				if (_bIsOnline != value)
				{
					this._parametersTree.ReadOnly = value;
                    this._usrParameterControl.ReadOnly = value;
					_bIsOnline = value;
				}
			}
		}
		public bool HasOnlineMode { get { return false; } }

		/// <summary>
		/// Cancels an inline edit before it starts when SetProjectChange refuses, so a read-only
		/// project never reaches AfterEditAccepted.
		/// </summary>
		private void _parametersTree_BeforeEdit(object sender, _3S.ElreVia.Controls.Controls.TreeTableViewEditEventArgs e)
		{
			if(!SetProjectChange())
			{
				e.Cancel = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SercosModulInitPage));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._parametersTree = new _3S.ElreVia.Controls.Controls.TreeTableView();
            this._btMoveDown = new System.Windows.Forms.Button();
            this._btMoveUp = new System.Windows.Forms.Button();
            this._btDelete = new System.Windows.Forms.Button();
            this._btEdit = new System.Windows.Forms.Button();
            this._btAdd = new System.Windows.Forms.Button();
            this.button6 = new System.Windows.Forms.Button();
            this.button7 = new System.Windows.Forms.Button();
            this.button8 = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.button9 = new System.Windows.Forms.Button();
            this.button10 = new System.Windows.Forms.Button();
            this._usrParameterControl = new PELTELOR.ElreVia.DeviceEditorSercos3.UserParameterControl();
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this.groupBox1.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this._parametersTree);
            this.groupBox1.Controls.Add(this._btMoveDown);
            this.groupBox1.Controls.Add(this._btMoveUp);
            this.groupBox1.Controls.Add(this._btDelete);
            this.groupBox1.Controls.Add(this._btEdit);
            this.groupBox1.Controls.Add(this._btAdd);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _parametersTree
            // 
            resources.ApplyResources(this._parametersTree, "_parametersTree");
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
            this._parametersTree.MultiSelect = true;
            this._parametersTree.Name = "_parametersTree";
            this._parametersTree.NoSearchStrings = false;
            this._parametersTree.OpenEditOnDblClk = true;
            this._parametersTree.ReadOnly = false;
            this._parametersTree.Scrollable = true;
            this._parametersTree.ShowLines = true;
            this._parametersTree.ShowPlusMinus = true;
            this._parametersTree.ShowRootLines = true;
            this._parametersTree.ToggleOnDblClk = false;
            this._parametersTree.BeforeEdit += new _3S.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this._parametersTree_BeforeEdit);
            this._parametersTree.AfterEditAccepted += new _3S.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this._parametersTree_AfterEditAccepted);
            this._parametersTree.SelectionChanged += new System.EventHandler(this.OnTreeTableViewSelectionChanged);
            this._parametersTree.DoubleClick += new System.EventHandler(this._parametersTree_DoubleClick);
            this._parametersTree.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._parametersTree_KeyPress);
            this._parametersTree.KeyUp += new System.Windows.Forms.KeyEventHandler(this._parametersTree_KeyUp);
            // 
            // _btMoveDown
            // 
            resources.ApplyResources(this._btMoveDown, "_btMoveDown");
            this._btMoveDown.Name = "_btMoveDown";
            this._btMoveDown.UseVisualStyleBackColor = true;
            this._btMoveDown.Click += new System.EventHandler(this._btMoveDown_Click);
            // 
            // _btMoveUp
            // 
            resources.ApplyResources(this._btMoveUp, "_btMoveUp");
            this._btMoveUp.Name = "_btMoveUp";
            this._btMoveUp.UseVisualStyleBackColor = true;
            this._btMoveUp.Click += new System.EventHandler(this._btMoveUp_Click);
            // 
            // _btDelete
            // 
            resources.ApplyResources(this._btDelete, "_btDelete");
            this._btDelete.Name = "_btDelete";
            this._btDelete.UseVisualStyleBackColor = true;
            this._btDelete.Click += new System.EventHandler(this._btDelete_Click);
            // 
            // _btEdit
            // 
            resources.ApplyResources(this._btEdit, "_btEdit");
            this._btEdit.Name = "_btEdit";
            this._btEdit.UseVisualStyleBackColor = true;
            this._btEdit.Click += new System.EventHandler(this._btEdit_Click);
            // 
            // _btAdd
            // 
            resources.ApplyResources(this._btAdd, "_btAdd");
            this._btAdd.Name = "_btAdd";
            this._btAdd.UseVisualStyleBackColor = true;
            this._btAdd.Click += new System.EventHandler(this._btAdd_Click);
            // 
            // button6
            // 
            resources.ApplyResources(this.button6, "button6");
            this.button6.Name = "button6";
            this.button6.UseVisualStyleBackColor = true;
            // 
            // button7
            // 
            resources.ApplyResources(this.button7, "button7");
            this.button7.Name = "button7";
            this.button7.UseVisualStyleBackColor = true;
            // 
            // button8
            // 
            resources.ApplyResources(this.button8, "button8");
            this.button8.Name = "button8";
            this.button8.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Controls.Add(this.button6);
            this.groupBox4.Controls.Add(this.button7);
            this.groupBox4.Controls.Add(this.button8);
            this.groupBox4.Controls.Add(this.button9);
            this.groupBox4.Controls.Add(this.button10);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // button9
            // 
            resources.ApplyResources(this.button9, "button9");
            this.button9.Name = "button9";
            this.button9.UseVisualStyleBackColor = true;
            // 
            // button10
            // 
            resources.ApplyResources(this.button10, "button10");
            this.button10.Name = "button10";
            this.button10.UseVisualStyleBackColor = true;
            // 
            // _usrParameterControl
            // 
            resources.ApplyResources(this._usrParameterControl, "_usrParameterControl");
            this._usrParameterControl.Change = false;
            this._usrParameterControl.Name = "_usrParameterControl";
            // 
            // _splitContainer
            // 
            resources.ApplyResources(this._splitContainer, "_splitContainer");
            this._splitContainer.Name = "_splitContainer";
            // 
            // _splitContainer.Panel1
            // 
            this._splitContainer.Panel1.Controls.Add(this.groupBox1);
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.Controls.Add(this._usrParameterControl);
            // 
            // SercosModulInitPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._splitContainer);
            this.Name = "SercosModulInitPage";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SercosModulInitPage_Paint);
            this.groupBox1.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion

	}
}
