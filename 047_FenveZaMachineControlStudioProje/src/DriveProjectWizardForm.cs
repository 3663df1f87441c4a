/*
 * Runs a modal dialog that gathers the settings for a new drive project: the device name, the POU
 * implementation language, the tasks to create with their clock intervals, and optional coupler
 * and onboard MCi setup. The caller sets NewDeviceName and NewDeviceType before showing the form.
 * The Load handler resolves the drive from NewDeviceType, fills the task list and, if the drive
 * has an option-module connector, adds an MCi tab. Checking a clock-kind task adds an interval
 * editor, and CanOk enables OK only while the name and every editor are valid. Closing with OK
 * copies the choices into the public properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ImplementationObject;
using _3S.ElreVia.TaskConfig;
using _3S.ElreVia.Core;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.ElreVia.Plugins.Common;
using FenveZa.ElreVia.DralaTia.WinForms;
using FenveZa.ElreVia.Plugins.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.ProjectBuilder;
using static FenveZa.MachineControlStudio.ProjectWizards.HelperMethods;
using _3S.ElreVia;
using FenveZa.MachineControlStudio.ProjectWizards.Controls;
using FenveZa.MachineControlStudio.ProjectWizards.Properties;

namespace FenveZa.MachineControlStudio.ProjectWizards
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// A dialog to create a project of programmable drive type.
    /// </summary>
    [SuppressMessage("ComponentAccess.CodingGuideline", "CG0012:DoNotMakeUndocumentedUsesOfElreViaInternalPublicApi", Justification = "For DriveProjectWizardForm.cs")]

    // ReSharper disable once InconsistentNaming
    public partial class DriveProjectWizardForm : Form
    {
        /// <summary>
        /// Device identification type of a device.
        /// </summary>
        private const int DeviceIdentificationTypeDevice = 4096;

        /// <summary>
        /// Task kind for which a clock interval editor is shown.
        /// </summary>
        private const KindOfTask ClockKindOfTask = (KindOfTask)1;

        /// <summary>
        /// Set by UpdateTaskList from the first drive description whose identification matches
        /// NewDeviceType with type DeviceIdentificationTypeDevice. It stays null when nothing
        /// matches, which leaves the task list empty and SelectedDeviceDescription unset.
        /// </summary>
        private IDeviceDescriptionEntry _currentDriveSelection;
        /// <summary>
        /// factory that creates IDeviceObjects
        /// </summary>
        private readonly _3S.ElreVia.Core.Objects.IObjectFactory _deviceObjectFactory;

        /// <summary>
        /// The device name in the new project.
        /// </summary>
        public string NewDeviceName { get; set; }

        /// <summary>
        /// Device type of drive in new project.
        /// </summary>
        public string NewDeviceType { get; set; }

        /// <summary>
        /// Gets the selected implementation language.
        /// </summary>
        /// <value>The language.</value>
        public IImplementationObjectFactory SelectedPouImplementationObjectFactory { get; private set; }

        /// <summary>
        /// Gets the selected device description.
        /// </summary>
        /// <value>The device description.</value>
        public IDeviceDescription SelectedDeviceDescription { get; private set; }

        /// <summary>
        /// Gets the tasks to create.
        /// </summary>
        /// <value>The tasks to create.</value>
        public Dictionary<ICTTaskDefinition,IecTimeInterval> TasksToCreate { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to add coupler to the project.
        /// </summary>
        internal bool AddCouplerToProject => CouplerIoWizard?.NumberOfModules > 0;

        /// <summary>
        /// The coupler identifier for the coupler type chosen.
        /// </summary>
        internal string CoulplerId => CouplerIoWizard?.SelectedCoupler?.Item2;

        /// <summary>
        /// Gets the coupler tab.
        /// </summary>
        internal TabPage CouplerTab { get; private set; }

        /// <summary>
        /// Gets the coupler IO wizard.
        /// </summary>
        internal IoWizard CouplerIoWizard => (IoWizard)CouplerTab?.Controls["IoWizard"];

        /// <summary>
        /// Returns the child control named "FFMCiWizard" on the MCi tab. It is null until Load has
        /// added that tab, and it stays null for drives without an onboard option-module connector.
        /// </summary>
        internal FFMCiWizard FFMCiWizard => (FFMCiWizard) _FFMCiTab?.Controls.Cast<Control>().
            FirstOrDefault(c => c.Name == "FFMCiWizard");

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveProjectWizardForm"/> class.
        /// </summary>
        public DriveProjectWizardForm()
        {
            // Must run first: CreateOptionalCouplerTab looks up the designer's "couplerTab" page
            // by key, and that page exists only after this call.
            InitializeComponent();
            // Created once here; UpdateTaskList uses it to build a temporary device object that
            // the interpreter is asked for supported tasks.
            _deviceObjectFactory = ComponentManager.Singleton.CreateInstance<_3S.ElreVia.Core.Objects.IObjectFactory>(ObjectGuids.Elrevia.DeviceObjectFactory);
            Icon = Resources.DriveUserProgramming;
            CreateOptionalCouplerTab();
        }

        /// <summary>
        /// Runs after the caller has set NewDeviceName and NewDeviceType. Those two values drive
        /// the name box, the drive label, the task list and whether the MCi tab appears.
        /// </summary>
        private void DupNewProjectWizardFormLoad(object sender, EventArgs e)
        {
            ProjectWizardHelper.ShowAvailablePouImplementationLanguageOptions(_languageComboBox);
            // A null NewDeviceName shows as empty text. Assigning a different text raises
            // TextChanged, so CanOk validates the initial name.
            _deviceNameTextBox.Text = NewDeviceName ?? string.Empty;
            lblDriveType.Text = Resources.UnknownDeviceType;
            var OnboardMCI = false;
            // Every drive is scanned without a break, so if several keys share the DeviceId, the
            // last one sets both the label and OnboardMCI.
            foreach (var ctDevice in DeviceHelper.FenveZaDrives)
            {
                if (ctDevice.Key.DeviceId == NewDeviceType)
                {
                    lblDriveType.Text = ctDevice.Value.DeviceInfo.Name;
                    // True when any connector of the matching drive implements the FF
                    // option-module connector interface.
                    OnboardMCI = ctDevice.Value.Connectors.Cast<IConnector>().Any(
                        c => ProjectHelper.CheckConnectorForInterface(c, CTIdentifiers.FFOptionModuleConnectorInterface));
                }
            }
            // Must run before the instance-name check below, because it is what assigns
            // _currentDriveSelection.
            UpdateTaskList();

            // A non-blank instance name from the resolved description entry overrides the name
            // passed in through NewDeviceName.
            if (_currentDriveSelection != null && !String.IsNullOrWhiteSpace(_currentDriveSelection.InstanceName))
            {
                _deviceNameTextBox.Text = _currentDriveSelection.InstanceName;
            }
            if (OnboardMCI)
            {
                // The tab and its FFMCiWizard are only created here, so the FFMCiWizard property
                // depends on this having run.
                _FFMCiTab = ProjectWizardHelper.AddTabPage(projectWizardTabCtrl, "Configure Onboard MCi",1, new FFMCiWizard(this));
            }
        }

        private void ShowAvailablePouImplementationLanguageOptions()
        {
            ImplObjectFactoryEntry stEntry = null;

            // Enumerates every plug-in type registered as IImplementationObjectFactory and offers
            // each one that can be created and is available.
            foreach (var factoryGuid in ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IImplementationObjectFactory).FullName, null))
            {
                try
                {
                    var factory = ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(factoryGuid);
                    // Factories that also implement IImplementationObjectFactory2 and report
                    // IsAvailable as false are left out of the list.
                    if (factory is IImplementationObjectFactory2 && !(factory as IImplementationObjectFactory2).IsAvailable)
                    {
                        continue;
                    }
                    var entry = new ImplObjectFactoryEntry(factoryGuid, factory);
                    _languageComboBox.Items.Add(entry);
                    // With no stored preference (Guid.Empty), the ST factory becomes the default.
                    // Otherwise the factory whose GUID matches the stored option is preselected.
                    if (OptionsHelper.ImplementationObjectFactory == Guid.Empty && factoryGuid == ObjectGuids.Elrevia.StImplementationObjectFactory)
                    {
                        // if no factory was saved before, set ST by default
                        stEntry = entry;
                    }
                    else if (factoryGuid == OptionsHelper.ImplementationObjectFactory)
                    {
                        stEntry = entry;
                    }
                }
                catch
                {
                    // ignore
                }
            }

            // When no factory could be created, nothing is selected and
            // SelectedPouImplementationObjectFactory will later be null.
            if (_languageComboBox.Items.Count <= 0)
            {
                return;
            }

            if (stEntry != null)
            {
                // Setting the selection raises SelectedIndexChanged, which writes this factory's
                // GUID back to the options.
                _languageComboBox.SelectedItem = stEntry;
            }
            else
            {
                // Used when the stored GUID matches no listed factory, for example because that
                // plug-in failed to load. The first entry then becomes the new stored preference
                // through SelectedIndexChanged.
                _languageComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Results are published only on OK. A cancelled dialog leaves the public properties as
        /// they were, so TasksToCreate stays null if the dialog was never confirmed.
        /// </summary>
        private void DupNewProjectWizardFormFormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                // Null when the language list is empty or nothing is selected.
                SelectedPouImplementationObjectFactory = (_languageComboBox.SelectedItem as ImplObjectFactoryEntry)?.Factory;
                TasksToCreate = new Dictionary<ICTTaskDefinition, IecTimeInterval>();
                // Each checked task maps to its editor's interval, or to null when it has no
                // interval editor (non-clock tasks).
                foreach (var entry in _tasksCheckedListBox.CheckedItems)
                {
                    TasksToCreate.Add((ICTTaskDefinition)entry, GetTaskTimeIfAvailable((ICTTaskDefinition)entry));
                }
                NewDeviceName = _deviceNameTextBox.Text;
            }
        }

        /// <summary>
        /// Gets the selected task time interval if available.
        /// </summary>
        /// <param name="checkedItem">The checked item.</param>
        /// <returns>IecTimeInterval.</returns>
        private IecTimeInterval GetTaskTimeIfAvailable(ICTTaskDefinition checkedItem)
        {
            // Linear search of the interval editors. The match is by reference to the task
            // definition, because interfaces have no overloaded ==.
            foreach (var control in flowLayoutPanelClockIntervalEditors.Controls)
            {
                if ((control is ClockTaskItem) && ((control as ClockTaskItem).TaskDefinition == checkedItem))
                {
                    return (control as ClockTaskItem).Interval;
                }
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the checked list for the drive named by NewDeviceType. The finally block
        /// ensures EndUpdate runs even on the early returns.
        /// </summary>
        private void UpdateTaskList()
        {
            try
            {
                _tasksCheckedListBox.BeginUpdate();
                _tasksCheckedListBox.Items.Clear();

                // find the device description for the selected device ID
                foreach (var ctDriveDescription in DeviceHelper.FenveZaDrives.Values)
                {
                    // Both the identification Id and the device type must match. The first
                    // matching description wins because of the break.
                    if (ctDriveDescription.DeviceIdentification.Id == NewDeviceType && ctDriveDescription.DeviceIdentification.Type == DeviceIdentificationTypeDevice)
                    {
                        _currentDriveSelection = DeviceDescriptionEntryFactory.CreateDeviceDescriptionEntry(ctDriveDescription);
                        break;
                    }
                }

                if (_currentDriveSelection == null)
                {
                    return;
                }

                // Sets the public SelectedDeviceDescription and hands the same description to the
                // address field, so later validation there uses this drive.
                AddressField.DeviceDescription = SelectedDeviceDescription = _currentDriveSelection.DeviceDescription;

                var interpreter = Common.Helpers.CoreHelper.GetSystemInstanceSafe<ICTDeviceInterpreter>();
                // Without an interpreter, the device description is still recorded but no tasks
                // are offered.
                if (interpreter == null)
                {
                    return;
                }

                // Builds a throwaway device object from the description's type (as a decimal
                // string), Id and version, only so the interpreter can report its supported tasks.
                var deviceObject = (IDeviceObject)_deviceObjectFactory.Create(
                                    Convert.ToString((int)_currentDriveSelection.DeviceDescription.DeviceIdentification.Type),
                                    _currentDriveSelection.DeviceDescription.DeviceIdentification.Id,
                                    _currentDriveSelection.DeviceDescription.DeviceIdentification.Version
                                );

                foreach (var task in interpreter.SupportedTasks(deviceObject))
                {
                    _tasksCheckedListBox.Items.Add(task);
                    // Clock tasks start checked. SetItemChecked raises ItemCheck, so the handler
                    // below also creates their interval editors during this load.
                    if (task.CTKindOfTask == CTKindOfTask.ClockTask)
                    {
                        var taskIndex = _tasksCheckedListBox.Items.IndexOf(task);
                        _tasksCheckedListBox.SetItemChecked(taskIndex, true);
                    }
                }
            }
            finally
            {
                _tasksCheckedListBox.EndUpdate();
            }
        }

        /// <summary>
        /// ItemCheck fires before the item's state changes, which is why e.NewValue is used rather
        /// than the list's current checked state.
        /// </summary>
        private void OnTasksCheckedListBoxItemCheck(object sender, ItemCheckEventArgs e)
        {
            if(!(sender is CheckedListBox))
                return;
            var item = ((CheckedListBox) sender).Items[e.Index];
            var t = item as ICTTaskDefinition;
            // Only tasks whose KindOfTask equals ClockKindOfTask get an interval editor. All other
            // tasks only affect the visibility update at the end.
            if ((t != null) && (t.KindOfTask == ClockKindOfTask))
            {
                var clockTaskItem = new ClockTaskItem(item as ICTTaskDefinition);
                clockTaskItem.IsValidChanged += CanOk;
                if (e.NewValue == CheckState.Checked)
                {
                    // The editor's IsValidChanged is hooked to CanOk, so the OK button follows
                    // edits to the interval.
                    flowLayoutPanelClockIntervalEditors.Controls.Add(clockTaskItem);
                    foreach (var c in flowLayoutPanelClockIntervalEditors.Controls)
                    {
                        // Reorders every editor by its ListPosition so the editors follow list
                        // order. For example, checking the tasks at positions 2 and then 0 moves
                        // the editor for position 0 in front. The cast assumes the panel holds
                        // only ClockTaskItem controls.
                        flowLayoutPanelClockIntervalEditors.Controls.SetChildIndex((Control)c, ((ClockTaskItem)c).ListPosition);
                    }
                }
                else
                {
                    // Selects the editors whose TaskDefinition is the unchecked task, compared by
                    // reference.
                    var removeList = from object control in flowLayoutPanelClockIntervalEditors.Controls
                        where (control is ClockTaskItem) && ((ClockTaskItem) control).TaskDefinition == item
                        select control;
                    foreach (var rem in removeList)
                    {
                        flowLayoutPanelClockIntervalEditors.Controls.Remove((Control)rem);
                    }
                    // Removing an editor that was invalid may make OK valid again, so the state is
                    // re-evaluated here.
                    CanOk(this, EventArgs.Empty);
                }
            }

            // Shows the interval caption and panel only while at least one editor exists.
            CheckCyclicSetupVisibility();
        }

        /// <summary>
        /// Shared by the name box's TextChanged, every editor's IsValidChanged and the uncheck
        /// path. Only the name box re-runs name validation; other senders reuse the error already
        /// stored on the ErrorProvider.
        /// </summary>
        private void CanOk(object sender, EventArgs e)
        {
            var errorFound = false;
            var senderBox = sender as TextBox;
            if (senderBox != null && senderBox.Name == _deviceNameTextBox.Name)
            {
                if (!ProjectHelper.IsValidObjectName(_deviceNameTextBox.Text))
                {
                    errorProvider1.SetError(_deviceNameTextBox, "Invalid device name");
                    errorFound = true;
                }
            }
            else
            {
                // GetError returns an empty string when no error is set, so any text means the
                // name was previously rejected.
                errorFound = (errorProvider1.GetError(_deviceNameTextBox) != String.Empty);
            }
            if (!errorFound)
            {
                // Clear removes every error this provider shows, not only the one on the name box.
                errorProvider1.Clear();
            }
            // OK is disabled by a name error or by any editor whose IsValid is false. The query
            // casts each panel control to ClockTaskItem.
            if (errorFound || (from ClockTaskItem c in flowLayoutPanelClockIntervalEditors.Controls where !c.IsValid select c).Any())
            {
                _okButton.Enabled = false;
            }
            else
            {
                _okButton.Enabled = true;
            }
        }

        private void OnLanguageComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            ImplObjectFactoryEntry selectedEntry;
            if ((selectedEntry = _languageComboBox.SelectedItem as ImplObjectFactoryEntry) != null)
            {
                // Persists the choice as soon as it changes, so it becomes the default for the
                // next wizard even if this one is cancelled.
                OptionsHelper.ImplementationObjectFactory = selectedEntry.FactoryGuid;
            }
        }

        /// <summary>
        /// Checks visibility of controls for cyclic setup (time task editors).
        /// </summary>
        private void CheckCyclicSetupVisibility()
        {
            var haveTaskTimeControls = flowLayoutPanelClockIntervalEditors.Controls.Count != 0;
            labelTimeTaskDesc.Visible = haveTaskTimeControls;
            flowLayoutPanelClockIntervalEditors.Visible = haveTaskTimeControls;
        }

        /// <summary>
        /// Adds the IO wizard to the Coupler tab.
        /// </summary>
        private void CreateOptionalCouplerTab()
        {
            // Looks up the designer page by its Name key. The IoWizard added here drives
            // AddCouplerToProject, which is true only when NumberOfModules is above zero, and
            // CoulplerId.
            CouplerTab = projectWizardTabCtrl.TabPages["couplerTab"];
            CouplerTab.Controls.Add(new Controls.IoWizard { DeviceName = "IO_Coupler" });
        }
    }

    /// <summary>
    /// Wraps a factory for the language combo box, which displays the Name returned by ToString.
    /// </summary>
    internal class ImplObjectFactoryEntry
    {
        public Guid FactoryGuid { get; private set; }
        public IImplementationObjectFactory Factory { get; private set; }

        public ImplObjectFactoryEntry(Guid factoryGuid, IImplementationObjectFactory factory)
        {
            // An empty GUID is rejected with ArgumentNullException. During the listing loop this
            // exception is caught and the factory is skipped.
            if (factoryGuid == Guid.Empty)
            {
                throw new ArgumentNullException("factoryGuid");
            }
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            FactoryGuid = factoryGuid;
            Factory = factory;
        }

        public override string ToString()
        {
            return Factory.Name;
        }
    }
}
