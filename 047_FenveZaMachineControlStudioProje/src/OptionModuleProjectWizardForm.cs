/*
 * Runs a dialog that collects the settings for a new module project: a parent drive or option
 * module from the device combo, the slot, the tasks to create with their cyclic intervals, the POU
 * language, PLCopen axis counts and an optional address. Loading the form fills the device combo,
 * and setting its selection fires OnDeviceTypeComboBoxSelectedIndexChanged, which rebuilds the
 * slot list, the task list, the interval editors, the PLCopen group, the address field and the
 * onboard MCi tab for that device. Closing with OK copies the choices into the internal properties
 * that the caller reads afterwards. SupportsPLCopenAxes refreshes _supportsEthernet as a side
 * effect, so the selection handler must call it before it sets the address field's visibility.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ImplementationObject;
using _3S.ElreVia.TaskConfig;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.ElreVia.Plugins.Common;
using FenveZa.ElreVia.DralaTia.WinForms;
using FenveZa.ElreVia.Plugins.Common;
using FenveZa.CommsServer;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.ProjectBuilder;
using FenveZa.MachineControlStudio.ProjectWizards.Controls;
using FenveZa.MachineControlStudio.ProjectWizards.Properties;

using static FenveZa.MachineControlStudio.Common.Guids.ObjectGuids;

namespace FenveZa.MachineControlStudio.ProjectWizards
{
	public partial class OptionModuleProjectWizardForm : Form
	{
		#region Private Fields

		/// <summary>
		/// Created on first use by DeviceFactory and reused for every later device lookup.
		/// </summary>
		private IObjectFactory _deviceFactory;

		private IDeviceDescriptionEntry _currentDeviceSelection;

		/// <summary>
		/// In drive-selection mode this is the option module and the combo lists drives; otherwise
		/// it is the parent drive and the combo lists option modules.
		/// </summary>
		private readonly string _focusedDeviceId;
		private readonly int _focusedDeviceType;

		/// <summary>
		/// Holds the FFMCiWizard tab only while the selected device has a fast fieldbus connector;
		/// otherwise it is null.
		/// </summary>
		private TabPage _FFMCiTab;

		/// <summary>
		/// Raw values from the numeric editors; the public getters report zero whenever PLCopen
		/// axes are not supported, so values left in hidden editors are never passed on.
		/// </summary>
		private int _driveAxisCount;
		private int _encoderAxisCount;
		private int _virtualAxisCount;
		private int _remoteAxisCount;

		/// <summary>
		/// Written by SupportsPLCopenAxes and read by the selection handler to show or hide the
		/// address field.
		/// </summary>
		private bool _supportsEthernet;
		private bool _supportsRemoteAxis;

		private const string AddressLabelStaticText = "ddress (optional)";

		#endregion Private Fields

		/// <summary>
		/// When true, the combo lists drives and the focused device is the option module.
		/// </summary>
		internal bool IsDriveSelectionMode;

		/// <summary>
		/// Set only on an OK close when the address field produced a value; it pairs that address
		/// with SlotNumber.
		/// </summary>
		internal Tuple<CommsAddress, Protocol> OptionModuleCommsAddressAndProtocol;

		#region Properties

		internal IImplementationObjectFactory SelectedPouImplementationObjectFactory { get; private set; }

		internal IDeviceDescription SelectedDeviceDescription { get; private set; }

		/// <summary>
		/// Set on an OK close: one entry for each checked task, mapped to the interval taken from
		/// its editor.
		/// </summary>
		internal Dictionary<ICTTaskDefinition, IecTimeInterval> TasksToCreate { get; private set; }

		/// <summary>
		/// One-based: the item "Slot 2" at index 1 gives 2, while an empty combo (index -1) gives
		/// 0.
		/// </summary>
		internal int SlotNumber =>
			_slotNumberCombo.SelectedIndex + 1;

		internal string NewParentDeviceName { get; set; }

		private IObjectFactory DeviceFactory =>
			_deviceFactory ?? (_deviceFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(ObjectGuids.Elrevia.DeviceObjectFactory));

		#region Fflink Properties

		/// <summary>
		/// The null-conditional makes the comparison false when there is no coupler wizard, so this
		/// is true only when one exists and reports at least one module.
		/// </summary>
		internal bool AddCouplerToProject => CouplerIoWizard?.NumberOfModules > 0;

		internal string CoulplerId => CouplerIoWizard?.SelectedCoupler?.Item2;

		#region Onboard MCi

		internal int DriveAxisCount
		{
			// Each axis getter re-runs SupportsPLCopenAxes, which reads SelectedDeviceDescription,
			// so these should be read only after a device has been selected.
			get => SupportsPLCopenAxes() ? _driveAxisCount : 0;

			private set => _driveAxisCount = value;
		}

		internal int EncoderAxisCount
		{
			get => SupportsPLCopenAxes() ? _encoderAxisCount : 0;

			private set => _encoderAxisCount = value;
		}

		internal int VirtualAxisCount
		{
			get => SupportsPLCopenAxes() ? _virtualAxisCount : 0;

			private set => _virtualAxisCount = value;
		}

		internal int RemoteAxisCount
		{
			// Remote axes also need _supportsRemoteAxis, which the selection handler clears
			// whenever the PLCopen group is shown.
			get => SupportsPLCopenAxes() && _supportsRemoteAxis ? _remoteAxisCount : 0;
			set => _remoteAxisCount = value;
		}

		#endregion Onboard MCi

		#region Option slot

		internal TabPage CouplerTab { get; private set; }

		/// <summary>
		/// Looks the wizard up by the key "IoWizard" in the coupler tab's controls; it is null when
		/// the tab is missing.
		/// </summary>
		internal IoWizard CouplerIoWizard =>
			(IoWizard)CouplerTab?.Controls["IoWizard"];

		/// <summary>
		/// Found by control name on the onboard MCi tab, so it is null whenever that tab has been
		/// removed or never added.
		/// </summary>
		internal FFMCiWizard FFMCiWizard =>
			(FFMCiWizard)_FFMCiTab?.Controls.Cast<Control>().FirstOrDefault(c => c.Name == nameof(FFMCiWizard));

		#endregion Option slot

		#endregion Fflink Properties

		#endregion Properties

		#region Constructors

		internal OptionModuleProjectWizardForm(bool isDriveSelectioneMode, string focusedDeviceId, int focusedDeviceType)
		{
			// Must run first: CreateOptionalCouplerTab looks up the designer's "couplerTab" page
			// in the tab control.
			InitializeComponent();
			IsDriveSelectionMode = isDriveSelectioneMode;
			_focusedDeviceId = focusedDeviceId;
			_focusedDeviceType = focusedDeviceType;
			Icon = Resources.ModuleUserProgramming;
			CreateOptionalCouplerTab();
		}
		#endregion Constructors

		#region Event Handlers

        /// <summary>
        /// The editors only store their values here; the getters still apply the PLCopen support
        /// check.
        /// </summary>
        private void NumericUpDownDriveAxis_ValueChanged(object sender, EventArgs e) =>
            DriveAxisCount = (int)numericUpDownDriveAxis.Value;

        private void NumericUpDownEncoderAxis_ValueChanged(object sender, EventArgs e) =>
            EncoderAxisCount = (int)numericUpDownEncoderAxis.Value;

        private void NumericUpDownVirtualAxis_ValueChanged(object sender, EventArgs e) =>
            VirtualAxisCount = (int)numericUpDownVirtualAxis.Value;

        private void NumericUpDownRemoteAxis_ValueChanged(object sender, System.EventArgs e) =>
            RemoteAxisCount = (int)numericUpDownRemoteAxis.Value;

        private void OnApplicationModuleNewProjectFormLoad(object sender, EventArgs e)
		{
			// Filling the device combo sets its SelectedIndex, which builds the task list before
			// the first task is checked below.
			ConfigureInterfaceOptions();

			if (_tasksCheckedListBox?.Items?.Count > 0)
			{
				// SetItemChecked raises ItemCheck, so if the first task is cyclic an interval
				// editor is added for it.
				_tasksCheckedListBox.SetItemChecked(0, true);
			}
		}

		private void OnApplicationModuleNewProjectFormClosing(object sender, FormClosingEventArgs e)
		{
			// The results are copied only for OK; after a cancel the result properties keep their
			// defaults.
			if (DialogResult == DialogResult.OK)
			{
				SelectedPouImplementationObjectFactory = (_languageComboBox.SelectedItem as ImplObjectFactoryEntry)?.Factory;

				TasksToCreate = new Dictionary<ICTTaskDefinition, IecTimeInterval>();
				foreach (var checkedTask in _tasksCheckedListBox.CheckedItems)
				{
					TasksToCreate.Add((ICTTaskDefinition)checkedTask,
									   ProjectWizardHelper.GetTaskTimeIfAvailable(checkedTask as ICTTaskDefinition, flowLayoutPanelClockIntervalEditors.Controls));
				}

				// Record the selected drive for subsequent use
				if (SelectedDeviceDescription != null && IsDriveSelectionMode)
					OptionsHelper.LastSelectedDeviceId = SelectedDeviceDescription.DeviceIdentification.Id;

				if (IpAddressField.CommsAddressAndProtocol != null)
				{
					// The address from the field is combined with the selected one-based slot
					// number.
					OptionModuleCommsAddressAndProtocol = new
						Tuple<CommsAddress, Protocol>(
							new CommsAddress(IpAddressField.CommsAddressAndProtocol.Item1, SlotNumber),
							IpAddressField.CommsAddressAndProtocol.Item2);
				}
			}
		}
		
		private void OnLanguageComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			if (_languageComboBox.SelectedItem is ImplObjectFactoryEntry selectedFactory)
			{
				// Stores the chosen language's factory GUID in OptionsHelper.
				OptionsHelper.ImplementationObjectFactory = selectedFactory.FactoryGuid;
			}
		}


		private bool SupportsPLCopenAxes()
		{
			// Determine what device is in the parent selection
			var parentDeviceId = IsDriveSelectionMode ? SelectedDeviceDescription.DeviceIdentification.Id : _focusedDeviceId;
			// The option module is the focused device in drive mode and the combo selection
			// otherwise, mirroring the parent id above.
			var optionModuleId = IsDriveSelectionMode ? _focusedDeviceId : SelectedDeviceDescription.DeviceIdentification.Id;

			if (optionModuleId == "1060 0313"
				|| optionModuleId == "1060 0310")
			{
				// The Ethernet flag is refreshed on every call, even when the method goes on to
				// return false.
				_supportsEthernet = true;
			}
			else
			{
				_supportsEthernet = false;
			}

			if (new Version(SelectedDeviceDescription.DeviceIdentification.Version) < HelperMethods.MinimumDdfVersionForPlcOpen
				|| optionModuleId == "1060 0310"
				|| optionModuleId == "1060 0311"
				|| DeviceHelper.IsDeviceElevator(AppsModuleHelper.GetCtDeviceDescriptionFromIdOnly(
					IsDriveSelectionMode ? SelectedDeviceDescription.DeviceIdentification.Id : _focusedDeviceId)?.DeviceIdentification)
				|| parentDeviceId == "1060 0052")
			{
				return false;
			}

			return true;
		}

		private void OnDeviceTypeComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			// The try/finally pairs BeginUpdate with EndUpdate, so list redrawing resumes even on
			// the early returns below.
			try
			{
				// Create a list of selected tasks to allow retained of selection
				var currentlyCheckedTasks = new List<string>();
				_tasksCheckedListBox.BeginUpdate();
				// Checked tasks are remembered by their ToString text because the list is refilled
				// with new objects for the new device, so a task with the same text is checked
				// again.
				for (int taskItemCount = 0; taskItemCount < _tasksCheckedListBox.Items.Count; taskItemCount++)
				{
					if (_tasksCheckedListBox.GetItemChecked(taskItemCount))
					{
						if (_tasksCheckedListBox.Items[taskItemCount] is ICTTaskDefinition taskDefinition)
						{
							currentlyCheckedTasks.Add(taskDefinition.ToString());
						}
					}
				}
				_tasksCheckedListBox.Items.Clear();

				_currentDeviceSelection = _driveTypeComboBox.SelectedItem as IDeviceDescriptionEntry;
				if (_currentDeviceSelection == null)
					return;

				SelectedDeviceDescription = _currentDeviceSelection.DeviceDescription;
				// Must run before IpAddressFieldsVisible, because this call updates
				// _supportsEthernet.
				bool showPLCopenOptions = SupportsPLCopenAxes();

				if (showPLCopenOptions)
				{
					groupBoxPlcOpen.Visible = true;
				}
				else
				{
					groupBoxPlcOpen.Visible = false;
				}

				// The elevator check uses the focused device and switches both the label text and
				// the address field's mode.
				if (DeviceHelper.IsDeviceElevator(AppsModuleHelper.GetCtDeviceIdentificationFromIdOnly(_focusedDeviceId)))
				{
					ipAddressLabel.Text = "Address (optional)";
					IpAddressField.IsElevator = true;
				}
				else
				{
					ipAddressLabel.Text = "IP address (optional)";
					IpAddressField.IsElevator = false;
				}
				IpAddressFieldsVisible(_supportsEthernet);

				// Fill the tasks based from the selected device
				var taskInterpreter = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ICTDeviceInterpreter>();
				if (taskInterpreter == null)
					return;

				// This object is built from the selection's type, id and version strings; its
				// connectors decide the onboard MCi tab and its image is shown in option module
				// mode.
				IDeviceObject deviceObject = (IDeviceObject10)DeviceFactory.Create(new string[] { _currentDeviceSelection.DeviceDescription.DeviceIdentification.Type.ToString(CultureInfo.InvariantCulture),
					_currentDeviceSelection.DeviceDescription.DeviceIdentification.Id,
					_currentDeviceSelection.DeviceDescription.DeviceIdentification.Version });

				SetNumberOfSlots();

				var optionModuleId = IsDriveSelectionMode ? _focusedDeviceId : SelectedDeviceDescription.DeviceIdentification.Id;

				// Tasks are offered for the option module, built with type code 4096 at its latest
				// version, not for the selected drive.
				IDeviceObject parentOptionModule = (IDeviceObject)DeviceFactory.Create(new string[] { "4096",
					optionModuleId,
					DeviceHelper.LatestVersionAsString(optionModuleId) });

				// Remote axes are not offered, keep them hidden
				if (showPLCopenOptions)
				{
					(pictureBoxRemoteAxis.Visible, labelRemoteAxis.Visible, numericUpDownRemoteAxis.Visible) = (false, false, _supportsRemoteAxis = false);
				}

				// Editors from the previous device are dropped here; re-checking remembered tasks
				// below raises ItemCheck again, which recreates editors for the cyclic ones.
				flowLayoutPanelClockIntervalEditors.Controls.Clear();

				CheckCyclicSetupVisibility();
				// With the panel now empty, every editor counts as valid, so OK is enabled again.
				TaskControl_IsValidChanged(this, EventArgs.Empty);

				_tasksCheckedListBox.ColumnWidth = 150;

				foreach (var supportedTask in taskInterpreter.SupportedTasks(parentOptionModule))
				{
					_tasksCheckedListBox.Items.Add(supportedTask);
					if (currentlyCheckedTasks.Contains(supportedTask.ToString()))
					{
						_tasksCheckedListBox.SetItemChecked(_tasksCheckedListBox.Items.Count - 1, true);
					}
				}

				// Only set the module image in option module mode
				if (!IsDriveSelectionMode)
				{
					SetModuleImage(deviceObject);
				}

				// Add FFMCi tab if selected module contains a Fast fieldbus connector
				if (deviceObject.Connectors.Cast<IConnector>().Any(c => ProjectHelper.CheckConnectorForInterface(c, CTIdentifiers.FFOptionModuleConnectorInterface)))
				{
					// The tab is created once, placed at index 1, and kept across selections while
					// the connector stays present.
					if (_FFMCiTab == null)
					{
						_FFMCiTab = ProjectWizardHelper.AddTabPage(projectWizardTabCtrl, "Configure Onboard MCi", 1, new FFMCiWizard(this));
					}
				}
				else
				{
					if (_FFMCiTab != null)
					{
						RemoveTabPage(_FFMCiTab);
						_FFMCiTab = null;
					}
				}
			}
			finally
			{
				_tasksCheckedListBox.EndUpdate();
			}
		}

		private IDeviceDescriptionEntry GetDevDeviceDesc()
		{
			// Returns an entry for the focused device, or null when no description is found for
			// its id and type.
			var currentDevice = AppsModuleHelper.GetCtDeviceDescription(_focusedDeviceId, _focusedDeviceType);

			if (currentDevice != null)
				return CoreHelper.CreateInstanceSafe<IDeviceDescriptionEntryFactory>(Mcs.DeviceDescriptionEntryFactory).CreateDeviceDescriptionEntry(currentDevice);

			return null;
		}

		private void IpAddressFieldsVisible(bool visible)
		{
			ipAddressLabel.Visible = IpAddressField.Visible = visible;

		}
		
		#region Tasks
		
		/// <summary>
		/// ItemCheck fires before the state changes, so e.NewValue gives the state being applied.
		/// Checking a cyclic task adds an interval editor; unchecking it removes the editor bound
		/// to that task.
		/// </summary>
		private void OnTasksCheckedListBoxItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (sender is CheckedListBox listBox)
			{
				object checkedListItem = listBox.Items[e.Index];
				if (checkedListItem is ICTTaskDefinition task)
				{
					if (task.KindOfTask == KindOfTask.Cyclic)
					{
						if (e.NewValue == CheckState.Checked)
						{
							var cycleEditor = new ClockTaskItem(checkedListItem as ICTTaskDefinition);
							cycleEditor.IsValidChanged += TaskControl_IsValidChanged;
							flowLayoutPanelClockIntervalEditors.Controls.Add(cycleEditor);
							// Each editor is moved to its ListPosition so the panel follows the
							// order of the list.
							foreach (ClockTaskItem item in flowLayoutPanelClockIntervalEditors.Controls)
							{
								flowLayoutPanelClockIntervalEditors.Controls.SetChildIndex(item, item.ListPosition);
							}
						}
						else
						{
							foreach (Control item in flowLayoutPanelClockIntervalEditors.Controls)
							{
								if (item is ClockTaskItem clockTaskItem && clockTaskItem.TaskDefinition == checkedListItem)
								{
									flowLayoutPanelClockIntervalEditors.Controls.Remove(item);
								}
							}
							TaskControl_IsValidChanged(this, EventArgs.Empty);
						}
					}
				}
				CheckCyclicSetupVisibility();
			}
		}

		/// <summary>
		/// All() is true for an empty panel, so OK stays enabled when no cyclic task is checked.
		/// </summary>
		private void TaskControl_IsValidChanged(object sender, EventArgs e)
		{
			// Check all the task controls to enable OK only if all are valid
			if (flowLayoutPanelClockIntervalEditors.Controls.Cast<ClockTaskItem>().All(c => c.IsValid))
			{
				_okButton.Enabled = true;
			}
			else
			{
				_okButton.Enabled = false;
			}
		}

		#endregion Tasks 

		#endregion Event Handlers

		#region Private Methods

		private void ConfigureInterfaceOptions()
		{
			string sourceDeviceName = AppsModuleHelper.GetName(_focusedDeviceId, _focusedDeviceType);

			// The window title comes from the focused device's name, replacing the designer text.
			Text = $"{sourceDeviceName} Wizard";
			if (IsDriveSelectionMode)
			{
				SetModuleImage(_focusedDeviceId);
				ShowAvailableDrives();
				labelDeviceSelection.Text = string.Format(CultureInfo.CurrentCulture, Resources.TypeSelection_Drive_Format, sourceDeviceName);
			}
			else
			{
				ShowAvailableOptions();
				labelDeviceSelection.Text = string.Format(CultureInfo.CurrentCulture, Resources.TypeSelection_Option_Format, sourceDeviceName);
			}

			// The language combo is filled after the device combo, so task and device setup happen
			// first.
			ProjectWizardHelper.ShowAvailablePouImplementationLanguageOptions(_languageComboBox);
		}

		private void SetModuleImage(IDeviceObject deviceObject)
		{
			// A null device object clears the image.
			pictureBoxModule.Image = deviceObject?.DeviceInfo.Image;
		}

		private void SetModuleImage(string deviceId)
		{
			IDeviceIdentification identification = AppsModuleHelper.GetCtDeviceIdentificationFromIdOnly(deviceId);
			IDeviceObject deviceObject = (IDeviceObject10)DeviceFactory.Create(new string[] { identification.Type.ToString(CultureInfo.InvariantCulture), identification.Id,
				identification.Version });
			SetModuleImage(deviceObject);
		}

		private void ShowAvailableOptions()
		{
			// Modules are listed by id in descending order, with one id left out.
			foreach (var desc in DeviceHelper.FenveZaProgrammableModules.Values
				.Where(d => d.DeviceIdentification.Id != "1060 0314")
				.OrderByDescending(desc => desc.DeviceIdentification.Id))
			{
				var deviceEntry = CoreHelper.CreateInstanceSafe<IDeviceDescriptionEntryFactory>(Mcs.DeviceDescriptionEntryFactory).CreateDeviceDescriptionEntry(desc);
				_driveTypeComboBox.Items.Add(deviceEntry);
			}

			if (_driveTypeComboBox.Items.Count > 0)
			{
				_driveTypeComboBox.SelectedIndex = 0;
			}

			// if only one option module, disable the combo box 
			_driveTypeComboBox.Enabled = _driveTypeComboBox.Items.Count > 1;
		}

		/// <summary>
		/// A drive is listed when any connector's main interface, or any additional interface,
		/// equals the option module connector interface. The drive chosen last time is preferred,
		/// then the listed fallback id.
		/// </summary>
		private void ShowAvailableDrives()
		{
			int defaultSelectItemIndex = -1;
			int alternateSelectItemIndex = -1;
			// Get the list of drives and filter them by their option module connector
            foreach (var desc in DeviceHelper.FenveZaDrives.Values)
            {
				if (desc == null || desc.DeviceIdentification is null || DeviceHelper.IsIdExcluded(desc))
					continue;

				var isOptionModuleConnected = false;

                //Actually loop through the drives connector to see if it supports the option module connector
                foreach (IConnector c in desc.Connectors)
                {
					if (c.Interface == CTIdentifiers.OptionModuleConnectorInterface)
					{
						isOptionModuleConnected = true;
						break;
					}
                    if (c is IConnector7 connector7 && connector7.AdditionalInterfaces.Count > 0)
                    {
                        foreach (var x in (c as IConnector7).AdditionalInterfaces)
                        {
                            if (x.ToString() == CTIdentifiers.OptionModuleConnectorInterface)
                            {
                                isOptionModuleConnected = true;
                                break;
                            }
                        }
                    }
                }

				if (isOptionModuleConnected)
				{
					var driveMenuItem = HelperMethods.DeviceDescriptionEntryFactory.CreateDeviceDescriptionEntry(desc);
					_driveTypeComboBox.Items.Add(driveMenuItem);

					//if the device is the last device created add that as the index
					if (desc.DeviceIdentification.Id == OptionsHelper.LastSelectedDeviceId)
						defaultSelectItemIndex = _driveTypeComboBox.Items.Count - 1;

					//if the device is the fallback drive add that as an alternative index
					if (desc.DeviceIdentification.Id == "1060 0010")
						alternateSelectItemIndex = _driveTypeComboBox.Items.Count - 1;
				}
			}

			//if a default is found select it, if not use the alternate approach
			if (defaultSelectItemIndex != -1 && _driveTypeComboBox.Items.Count > defaultSelectItemIndex)
			{
				_driveTypeComboBox.SelectedIndex = defaultSelectItemIndex;
			}
			else if (_driveTypeComboBox.Items.Count > alternateSelectItemIndex)
			{
				// When neither id is found, alternateSelectItemIndex stays -1 and Count > -1
				// always holds, so SelectedIndex becomes -1 and no drive is selected.
				_driveTypeComboBox.SelectedIndex = alternateSelectItemIndex;
			}


			_driveTypeComboBox.Enabled = _driveTypeComboBox.Items.Count > 1;
		}

		private void SetNumberOfSlots()
		{
			// Determine how many module slots the drive has
			_slotNumberCombo.Items.Clear();

			// Slots come from the parent: the selected drive in drive mode, otherwise the focused
			// device.
			var deviceDescription = IsDriveSelectionMode ? SelectedDeviceDescription : AppsModuleHelper.GetCtDeviceDescription(_focusedDeviceId, _focusedDeviceType);

			if (deviceDescription != null)
			{
				//Actually loop through the drives connector to see if it supports the option module connector
				foreach (IConnector7 c in deviceDescription.Connectors)
				{
					if (ProjectHelper.CheckConnectorForInterface(c, CTIdentifiers.OptionModuleConnectorInterface))
					{
						// One entry per adapter: three adapters give "Slot 1" to "Slot 3".
						for (int i = 0; i < ((IConnector)c).Adapters.Count(); i++)
							_slotNumberCombo.Items.Add($"Slot {i + 1}");
						break;
					}
				}
			}
			// The last slot is preselected; for three slots that is index 2, so SlotNumber is 3.
			// With no slots this sets -1.
			_slotNumberCombo.SelectedIndex = _slotNumberCombo.Items.Count - 1;
		}

		private void CheckCyclicSetupVisibility()
		{
			// The interval label and panel are shown only while at least one editor exists.
			labelTimeTaskDesc.Visible = flowLayoutPanelClockIntervalEditors.Visible = flowLayoutPanelClockIntervalEditors.Controls.Count != 0;
		}

		#region FF Linking optional tab init
		private void CreateOptionalCouplerTab()
		{
			// This relies on the designer's tab page named "couplerTab" being present.
			CouplerTab = projectWizardTabCtrl.TabPages["couplerTab"];
			CouplerTab.Controls.Add(new IoWizard
			{
				DeviceName = "IO_Coupler"
			});
		}
		#endregion FF Linking optional tab init

		private void RemoveTabPage(TabPage page)
		{
			// Remove the tab from the tab control
			if (projectWizardTabCtrl.TabPages.Contains(page))
			{
				projectWizardTabCtrl.TabPages.Remove(page);
				page.Dispose();  // Dispose of the tab page
				GC.Collect();
			}
		}
		#endregion Private Methods
	}
}
