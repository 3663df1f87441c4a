/*
 * Shows a drive's function groups as two checkable lists, inputs and outputs, and lets the user
 * add, edit, delete and enable them. Reload builds a Sercos3ConfigHelper from the connector,
 * refills both lists from _editor.Conditions.FuncGroups through ShowFunctionGroups and then
 * refreshes the button states. Each edit first goes through SetProjectChange, which asks the frame
 * for a writable connector and sets _bChanged; a committing Save then writes the function groups
 * and mapping back. A ParameterChanged event from the frame only sets _bReload, and the next Paint
 * performs the Reload. Editor, ConnectorEditorFrame and ConnectorId must be assigned before Reload
 * or any handler runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	/// <summary>
	/// Description of SercosModuleRealTimeDrive.
	/// </summary>
    [AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/_serc_edt_module_drive_inoutputs.htm")]
    [AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/Sercos3_module_drive_inoutputs.htm")]
    public partial class SercosModuleRealTimeDrive : UserControl, IEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance
	{
		private IConnectorEditorFrame _ParentFrame;
		private int _ConnectorId;
		private Sercos3BaseEditor _editor;
		/// <summary>
		/// Set by _ehParameterChanged and cleared in the Paint handler after Reload has run.
		/// </summary>
		private bool _bReload;
		/// <summary>
		/// True only while Reload runs, so that check events raised while the lists are refilled
		/// neither touch the items nor mark the project changed.
		/// </summary>
		private bool _bReloadActive;
		/// <summary>
		/// Set by SetProjectChange and cleared by Save once the function groups have been written
		/// to a connector.
		/// </summary>
		private bool _bChanged;
		private Sercos3ConfigHelper _confighelper;
		/// <summary>
		/// Set when CheckInstance reports a change during Reload; the next committing Save writes
		/// the instance data and clears it.
		/// </summary>
		private bool _bInstanceChanged;
        /// <summary>
        /// Changed only through the IsOnline setter; while true, Enter and Delete in the lists and
        /// selection-driven button updates are ignored.
        /// </summary>
        protected bool _bIsOnline;

		
		/// <summary>
		/// constructor
		/// </summary>
		public SercosModuleRealTimeDrive()
		{
			InitializeComponent();
		}

        #region IEditorPageAppearance

        /// <summary>
        /// IEditorPane interface: Method properties, get the window
        /// </summary>
        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// IEditorPane interface: Method properties, get symbol to display
        /// </summary>
        public Icon Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// IEditorPage interface: Method properties, get the pagename
        /// </summary>
        public string PageName
        {
            get
            {
                return strings.Sercos3ModulRealTimeDrivePageName;
            }
        }

        #endregion

        /// <summary>
		/// get/set the sercos editor
		/// </summary>
		public Sercos3BaseEditor Editor
		{
			get{return _editor;}
			set{_editor = value;}
		}

        /// <summary>
		/// get/set the editor frame
		/// </summary>
		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get{return _ParentFrame;}
			set
			{
				// Assigning null to an attached page only detaches the ParameterChanged handler;
				// _ParentFrame keeps referring to the old frame.
				if(value == null && _ParentFrame != null)
				{
					((IParameterSetEditorFrame)_ParentFrame).ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
					return;
				}
				// The frame is cast to IParameterSetEditorFrame to subscribe, so any frame
				// assigned here must implement that interface.
				_ParentFrame = value;
				((IParameterSetEditorFrame)_ParentFrame).ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
			}
		}

		/// <summary>
		/// get/set the connector-id
		/// </summary>
		public int ConnectorId
		{
			get{return _ConnectorId;}
			set{_ConnectorId = value;}
		}

        /// <summary>
		/// change the params in configframe
		/// </summary>
		private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
		{
            // The reload is deferred: only the flag is set, and the Paint handler performs it the
            // next time the page is drawn.
            _bReload = true;
		}

		/// <summary>
		/// reload the dialog
		/// </summary>
		public void Reload()
		{
            // Must be set before the lists are cleared and refilled, because the ItemCheck
            // handlers and SetProjectChange test it.
            _bReloadActive = true;
			// read config-flags
			_confighelper = new Sercos3ConfigHelper(ConnectorEditorFrame.GetConnector(ConnectorId, false));
			if(_confighelper.CheckInstance())
			{
				//changes in connector, make it dirty
				ConnectorEditorFrame.GetConnector(ConnectorId, true);
				//afterwards save content of NCTable
				_bInstanceChanged = true;
			}
			// Rebuilds both lists, which drops any selection, so the button states are refreshed
			// from the now empty selection right after.
			ShowFunctionGroups();
            UpdateInputButtons();
            UpdateOutputButtons();
            _bReloadActive = false;
		}
		
		/// <summary>
		/// save the dialog
		/// </summary>
		public void Save(bool bCommit)
		{
			// Without a commit nothing is written and both change flags stay set for a later Save.
			if(bCommit)
			{
				//save NCTable if required
				if(_bInstanceChanged)
				{
					// Unlike _bChanged below, this flag is cleared even when the frame returns no
					// connector.
					IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
					if(connector!=null)
					{
						_confighelper.SaveNewInstance(connector);
					}
					_bInstanceChanged = false;
				}
				if(_bChanged)
				{
					IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
					if(connector!=null)
					{
						// Function groups are saved first and the mapping is then built from the
						// same list plus the OVS data; if no connector is returned, _bChanged
						// stays true so a later commit retries.
						_confighelper.SaveFunctionsGroups(connector, _editor.Conditions.FuncGroups);
                        Sercos3ConfigHelper.CreateMapping(connector, _editor.Conditions.FuncGroups, _editor.OVSData);
						_bChanged = false;
					}
				}
			}
		}

        /// <summary>
		/// writes the Function Groups to dialog
		/// </summary>
		private void ShowFunctionGroups()
		{
			// Both lists are refilled from scratch, and each row's Tag points at the
			// FunctionGroupItem that is still held in FuncGroups.
			_multicheckInputs.Items.Clear();
			_multicheckOutputs.Items.Clear();

			// Any exception in the loop is swallowed, leaving the lists with the rows added up to
			// that point.
			try
			{
				for(int i = 0; i < _editor.Conditions.FuncGroups.Count; i++)
				{
					FunctionGroupItem fgitem = (FunctionGroupItem)_editor.Conditions.FuncGroups[i];

					// only add valid function group
                    if((fgitem.PDIn.uiChannelNbr > 0)||(fgitem.PDOut.uiChannelNbr > 0))
					{
						// The list is chosen by the first rule that applies: an input data type,
						// an output data type, an input channel, otherwise output. Example:
						// PDIn.stDataType empty and PDOut.stDataType "INT" places the row in the
						// outputs list even if PDIn.uiChannelNbr is 1.
						bool IsInput = false;
						string type = string.Empty;
						if(!string.IsNullOrEmpty(fgitem.PDIn.stDataType))
						{
							type = fgitem.PDIn.stDataType;
							IsInput = true;
						}
						else if(!string.IsNullOrEmpty(fgitem.PDOut.stDataType))
						{
							type = fgitem.PDOut.stDataType;
						}
                        else if(fgitem.PDIn.uiChannelNbr > 0)
						{
							IsInput = true;
                            type = Sercos3ConfigHelper.GetFunctionDataType(fgitem.PDIn.uiChannelWidth);
						}
						else
						{
                            type = Sercos3ConfigHelper.GetFunctionDataType(fgitem.PDOut.uiChannelWidth);
						}
						ListViewItem item = new ListViewItem(new string[]{fgitem.stName, type, fgitem.EIDN.ToString()});
                        if(IsInput)
                        {
                            _multicheckInputs.Items.Add(item);
                        }
                        else
                        {
						    _multicheckOutputs.Items.Add(item);
                        }
						// The row is unchecked only when both disable bits are set; if either bit
						// is clear it shows as checked.
						if((fgitem.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS)==0
							||(fgitem.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS)==0)
						{
							item.Checked = true;
						}
						// The ItemCheck, edit and delete handlers read this Tag and change or
						// remove that same object in FuncGroups.
						item.Tag = fgitem;
						// bEnable is true when the writeable-enable bit is clear, and it is passed
						// to SetIndexDisabledState as the row's state; the add handlers set that
						// bit on every new group.
						bool bEnable = ((fgitem.uiConfigWriteable & Sercos3Constants.CONSTANT_CONFIGWRITEABLE_ENABLE)==0);
                        if(IsInput)
                        {
                            _multicheckInputs.SetIndexDisabledState(item.Index, bEnable);
                        }
                        else
                        {
						    _multicheckOutputs.SetIndexDisabledState(item.Index, bEnable);
                        }
					}
				}
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// set the project dirty
		/// </summary>
		private bool SetProjectChange()
		{
			// During Reload it reports success without requesting the connector, so list
			// rebuilding never sets _bChanged.
			if(!_bReloadActive)
			{
				// Requesting the connector with true marks it for change; a null result makes
				// callers drop the edit, and the ItemCheck handlers then revert the check.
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

		#region event
		/// <summary>
		/// reload if something changes
		/// </summary>
		void SercosModuleRealTimeDrive_Paint(object sender, PaintEventArgs e)
		{
			// Reload runs before the flag is cleared, so a ParameterChanged raised during Reload
			// is also cleared and does not trigger a second reload.
			if(_bReload)
			{
				Reload();
				_bReload = false;
			}
		}

		/// <summary>
		/// edits the double clicked outputs
		/// </summary>
		void _multicheckOutputs_DoubleClick(object sender, EventArgs e)
		{
            _btEditOutput_Click(sender, e);
		}

		/// <summary>
		/// edits the double clicked inputs
		/// </summary>
		void _multicheckInputs_DoubleClick(object sender, EventArgs e)
		{
            _btEditInput_Click(sender, e);
		}

        /// <summary>
		/// occours when the item of the inputs-list is checked
		/// </summary>
		void _multicheckInputs_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// Ignores checks raised while Reload refills the list.
			if(_bReloadActive)
			{
				return;
			}
			if(e.NewValue != e.CurrentValue)
			{
				try
				{
					if(SetProjectChange())
					{
						// Both disable bits are set or cleared together, so one checkbox switches
						// the group's inputs and outputs as a unit.
						FunctionGroupItem item = (FunctionGroupItem)_multicheckInputs.Items[e.Index].Tag;
						if(e.NewValue == CheckState.Checked)
						{						
							item.uiConfigFG &= (ushort)~Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS;
							item.uiConfigFG &= (ushort)~Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS;
						}
						else
						{
							item.uiConfigFG |= (ushort)Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS;
							item.uiConfigFG |= (ushort)Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS;
						}
					}
					else
					{
						// Writing the current value back cancels the check change when no writable
						// connector is available.
						e.NewValue = e.CurrentValue;
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// occours when the item of the outputs-list is checked
		/// </summary>
		void _multicheckOutputs_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// Same logic as the inputs handler, applied to rows of the outputs list.
			if(_bReloadActive)
			{
				return;
			}
			if(e.NewValue != e.CurrentValue)
			{
				try
				{
					if(SetProjectChange())
					{
						FunctionGroupItem item = (FunctionGroupItem)_multicheckOutputs.Items[e.Index].Tag;
						if(e.NewValue == CheckState.Checked)
						{						
							item.uiConfigFG &= (ushort)~Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS;
							item.uiConfigFG &= (ushort)~Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS;
						}
						else
						{
							item.uiConfigFG |= (ushort)Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS;
							item.uiConfigFG |= (ushort)Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS;
						}
					}
					else
					{
						e.NewValue = e.CurrentValue;
					}
				}
				catch
				{
				}
			}
		}

        /// <summary>
		/// update the input buttons
		/// </summary>
        void UpdateInputButtons()
        {
            // Edit and Delete act on the selection, so they are enabled only while at least one
            // row is selected; Add is never changed here.
            if (_multicheckInputs.SelectedItems.Count == 0) //if nothings is selected in the list
            {
                _btEditInput.Enabled = false;
                _btDeleteInput.Enabled = false;
            }
            else
            {
                _btEditInput.Enabled = true;
                _btDeleteInput.Enabled = true;
            }
        }

        /// <summary>
		/// update the output buttons
		/// </summary>
        void UpdateOutputButtons()
        {
            if (_multicheckOutputs.SelectedItems.Count == 0) //if nothings is selected in the list
            {
                _btEditOutput.Enabled = false;
                _btDeleteOutput.Enabled = false;
            }
            else
            {
                _btEditOutput.Enabled = true;
                _btDeleteOutput.Enabled = true;
            }
        }

        /// <summary>
		/// appends the select data to the output list
		/// </summary>
		void _btAddOutput_Click(object sender, EventArgs e)
		{
			// prepare dialog
			DriveIDNSelect dlg = new DriveIDNSelect(true);
			// The dialog is preloaded with one output channel of width 8.
			FunctionGroupItem fgitem = new FunctionGroupItem();
			fgitem.PDOut.uiChannelNbr = 1;
			fgitem.PDOut.uiChannelWidth = 8;
			dlg.LoadObjectDirectory(ConnectorEditorFrame.GetConnector(ConnectorId, false), true, 0);
			dlg.SetFormData(fgitem);
			// evaluate
			if(dlg.ShowDialog(this) == DialogResult.OK)
			{
				// When no writable connector is returned nothing is added, but the list is still
				// refreshed below.
				if(SetProjectChange())
				{
					//get # of selected items
					int nCtSelected = dlg.GetNumberSelected();
					//get formdata
					if(nCtSelected <= 1)
					{
						// Zero or one selection fills the prepared item; uiConfigFG 0 clears both
						// disable bits, so the new row shows as checked. Only the input width is
						// cleared on this path, while the multi-item path below also sets the
						// channel counts.
						dlg.GetFormData(fgitem);
						fgitem.uiConfigFG = 0;
						fgitem.uiConfigWriteable = Sercos3Constants.CONSTANT_CONFIGWRITEABLE_ENABLE;
						fgitem.PDIn.uiChannelWidth = 0;
						_editor.Conditions.FuncGroups.Add(fgitem);
					}
					else
					{
						// The dialog fills an array of exactly nCtSelected items; each is forced
						// to one output channel and no input channel.
						FunctionGroupItem[] items = new FunctionGroupItem[nCtSelected];
						dlg.GetFormData(items);
						for (int i = 0; i < items.Length; i++)
						{
							items[i].uiConfigFG = 0;
							items[i].uiConfigWriteable = Sercos3Constants.CONSTANT_CONFIGWRITEABLE_ENABLE;
							items[i].PDIn.uiChannelWidth = 0;
							items[i].PDIn.uiChannelNbr = 0;
							items[i].PDOut.uiChannelNbr = 1;
							_editor.Conditions.FuncGroups.Add(items[i]);
						}
					}
				}
				ShowFunctionGroups();
                UpdateOutputButtons();
			}
		}

        /// <summary>
		/// changes the data of the selected item of the outputs
		/// </summary>
		void _btEditOutput_Click(object sender, EventArgs e)
		{
			// Only the first selected row is edited, even when several are selected.
			if(_multicheckOutputs.SelectedItems.Count>0)
			{
				FunctionGroupItem existingItem = (FunctionGroupItem)_multicheckOutputs.SelectedItems[0].Tag;
				DriveIDNSelect dlg = new DriveIDNSelect(true);
				dlg.LoadObjectDirectory(ConnectorEditorFrame.GetConnector(ConnectorId, false), true, 0);
				dlg.SetFormData(existingItem);
				if(dlg.ShowDialog(this) == DialogResult.OK)
				{
					if(SetProjectChange())
					{
						// The dialog writes straight into the object held by FuncGroups, so no add
						// or replace is needed before the lists are rebuilt.
						dlg.GetFormData(existingItem);
						existingItem.PDIn.uiChannelWidth = 0;
						ShowFunctionGroups();
                        UpdateOutputButtons();
					}
				}
			}
		}

		/// <summary>
		/// deletes the selected item (outputs list)
		/// </summary>
		void _btDeleteOutput_Click(object sender, EventArgs e)
		{
			// The prompt defaults to Yes; "DeleteLine" is passed as the prompt's key.
			if(_multicheckOutputs.SelectedItems.Count>0 &&
				APEnvironment.MessageService.Prompt(strings.DeleteLine, PromptChoice.YesNo, PromptResult.Yes, "DeleteLine") == PromptResult.Yes)
			{
				if(SetProjectChange())
				{
					// Removing from FuncGroups does not touch the list view, so iterating
					// SelectedItems is unaffected until ShowFunctionGroups rebuilds it.
					foreach (object o in _multicheckOutputs.SelectedItems)
					{
						ListViewItem item = (ListViewItem)o;
						FunctionGroupItem existingItem = (FunctionGroupItem)item.Tag;
						_editor.Conditions.FuncGroups.Remove(existingItem);
					}
					ShowFunctionGroups();
                    UpdateOutputButtons();
				}
			}
		}

		/// <summary>
		/// appends the select data to the input list
		/// </summary>
		void _btAddInput_Click(object sender, EventArgs e)
		{
			// prepare dialog
			DriveIDNSelect dlg = new DriveIDNSelect(false);
			// Mirror of the output add: defaults to one input channel of width 8, and the output
			// side is cleared on the new items.
			FunctionGroupItem fgitem = new FunctionGroupItem();
			fgitem.PDIn.uiChannelNbr = 1;
			fgitem.PDIn.uiChannelWidth = 8;
			dlg.LoadObjectDirectory(ConnectorEditorFrame.GetConnector(ConnectorId, false), true, 0);
			dlg.SetFormData(fgitem);
			// evaluate
			if(dlg.ShowDialog(this) == DialogResult.OK)
			{
				if(SetProjectChange())
				{
					//get # of selected items
					int nCtSelected = dlg.GetNumberSelected();
					//get formdata
					if(nCtSelected <= 1)
					{
						dlg.GetFormData(fgitem);
						fgitem.uiConfigFG = 0;
						fgitem.uiConfigWriteable = Sercos3Constants.CONSTANT_CONFIGWRITEABLE_ENABLE;
						fgitem.PDOut.uiChannelWidth = 0;
						_editor.Conditions.FuncGroups.Add(fgitem);
					}
					else
					{
						FunctionGroupItem[] items = new FunctionGroupItem[nCtSelected];
						dlg.GetFormData(items);
						for (int i = 0; i < items.Length; i++)
						{
							items[i].uiConfigFG = 0;
							items[i].uiConfigWriteable = Sercos3Constants.CONSTANT_CONFIGWRITEABLE_ENABLE;
							items[i].PDOut.uiChannelWidth = 0;
							items[i].PDOut.uiChannelNbr = 0;
							items[i].PDIn.uiChannelNbr = 1;
							_editor.Conditions.FuncGroups.Add(items[i]);
						}
					}
				}
				ShowFunctionGroups();
                UpdateInputButtons();
			}
		}

		/// <summary>
		/// changes the data of the selected item of the inputs
		/// </summary>
		void _btEditInput_Click(object sender, EventArgs e)
		{
			if(_multicheckInputs.SelectedItems.Count>0)
			{
				// Only the first selected row is edited; after the dialog the output width is
				// cleared.
				FunctionGroupItem existingItem = (FunctionGroupItem)_multicheckInputs.SelectedItems[0].Tag;
				DriveIDNSelect dlg = new DriveIDNSelect(false);
				dlg.LoadObjectDirectory(ConnectorEditorFrame.GetConnector(ConnectorId, false), true, 0);
				dlg.SetFormData(existingItem);
				if(dlg.ShowDialog(this) == DialogResult.OK)
				{
					if(SetProjectChange())
					{
						dlg.GetFormData(existingItem);
						existingItem.PDOut.uiChannelWidth = 0;
						ShowFunctionGroups();
                        UpdateInputButtons();
					}
				}
			}
		}

		/// <summary>
		/// deletes the selected item (inputs list)
		/// </summary>
		void _btDeleteInput_Click(object sender, EventArgs e)
		{
			// Prompts once for all selected input rows, then removes each one's function group
			// before the list is rebuilt.
			if(_multicheckInputs.SelectedItems.Count>0 &&
				APEnvironment.MessageService.Prompt(strings.DeleteLine, PromptChoice.YesNo, PromptResult.Yes, "DeleteLine") == PromptResult.Yes)
			{
				if(SetProjectChange())
				{
					foreach (object o in _multicheckInputs.SelectedItems)
					{
						ListViewItem item = (ListViewItem)o;
						FunctionGroupItem existingItem = (FunctionGroupItem)item.Tag;
						_editor.Conditions.FuncGroups.Remove(existingItem);
					}
					ShowFunctionGroups();
                    UpdateInputButtons();
				}
			}
		}

		/// <summary>
		/// opens the edit-dlg with the selected item
		/// </summary>
		void _multicheckOutputs_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Character 13 is carriage return, the Enter key; marking it handled stops further
			// processing of the key.
			if(e.KeyChar == (char)13 && !_bIsOnline)
			{
				_btEditOutput_Click(sender, new EventArgs());
				e.Handled = true;
			}
		}

		/// <summary>
		/// calls the delete event
		/// </summary>
		void _multicheckOutputs_KeyUp(object sender, KeyEventArgs e)
		{
			// Delete is handled on key release and routed through the same prompt as the Delete
			// button; both key handlers do nothing while online.
			if((e.KeyCode == Keys.Delete) && !_bIsOnline)
			{
				_btDeleteOutput_Click(sender, new EventArgs());
			}
		}

		/// <summary>
		/// opens the edit-dlg with the selected item
		/// </summary>
		void _multicheckInputs_KeyPress(object sender, KeyPressEventArgs e)
		{
			if(e.KeyChar == (char)13 && !_bIsOnline)
			{
				_btEditInput_Click(sender, new EventArgs());
				e.Handled = true;
			}
		}

		/// <summary>
		/// calls the delete event
		/// </summary>
		void _multicheckInputs_KeyUp(object sender, KeyEventArgs e)
		{
			if((e.KeyCode == Keys.Delete) && !_bIsOnline)
			{
				_btDeleteInput_Click(sender, new EventArgs());
			}
		}

        /// <summary>
		/// update the button if the selected item has changed
		/// </summary>
		void _multicheckOutputs_SelectedIndexChanged(object sender, EventArgs e)
		{
			// While online the buttons keep their last state instead of following the selection.
			if(!_bIsOnline)
			{
                UpdateOutputButtons();
            }
		}

        /// <summary>
		/// update the button if the selected item has changed
		/// </summary>
		void _multicheckInputs_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(!_bIsOnline)
			{
                UpdateInputButtons();
            }
		}




		#endregion
        #region IEditorPageOnline
        public string PageIdentifier
        {
            get { return Sercos3Constants.SERCOSIIIMODULEREALTIMEDRIVEPAGE; }
        }

        /// <summary>
        /// A new list is built on each call, naming both list views.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                return new List<Control> { _multicheckOutputs, _multicheckInputs };
            }
        }

        /// <summary>
        /// Write-only; both lists are switched to read-only only when the value actually changes.
        /// </summary>
        public bool IsOnline
        {
            set
            {
                if(_bIsOnline != value)
                {
                    _multicheckOutputs.ReadOnly = value;
                    _multicheckInputs.ReadOnly = value;
                    _bIsOnline = value;
                }
            }
        }

        public bool HasOnlineMode
        {
            get { return false; }
        }
        #endregion


    }
}
