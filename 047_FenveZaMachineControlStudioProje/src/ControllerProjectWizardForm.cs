/*
 * Dialog that gathers the settings for a new controller project and exposes them as properties for
 * the caller to read after it closes. The constructor fills it in a fixed order: the device
 * matching the given id, the POU language factories from the plug-in cache, then the optional
 * fieldbus masters. While the dialog is open, check events keep the master lists and the clock
 * interval editors in step with the check lists. The language choice is written to the options at
 * once. OnFormClosing copies the device name, language factory and checked tasks into the result
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ImplementationObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.ElreVia.Plugins.Common;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.ProjectBuilder;
using FenveZa.MachineControlStudio.ProjectWizards.Controls;
using FenveZa.ElreVia.DralaTia.WinForms;
// using _3S.ElreVia.OptionStorage; (no such host namespace; nothing of it is used)
using ObjectGuids = FenveZa.MachineControlStudio.Common.Guids.ObjectGuids;

namespace FenveZa.MachineControlStudio.ProjectWizards
{
    public partial class ControllerProjectWizardForm : Form
    {
        /// <summary>
        /// Read by PopulateDeviceTypes, so the constructor must assign it before that call.
        /// </summary>
        private readonly string _deviceId;

        #region Properties

        /// <summary>
        /// Stays null when no controller-type device carries the requested id, and the drive type
        /// label then keeps its designer text.
        /// </summary>
        internal DeviceWrapper SelectedDevice { get; private set; }

        public string NewDeviceName { get; set; }

        /// <summary>
        /// The three masters offered in the check list; entries whose DeviceDescription is null are
        /// left out of that list.
        /// </summary>
        internal IList<IDeviceDescriptionEntry> OptionalMasters;
        private IDeviceDescriptionEntryFactory _deviceDescriptionEntryFactory;

        /// <summary>
        /// Checked masters other than the EtherCAT one, kept up to date by OnMasterItemCheck.
        /// </summary>
        internal IList<IDeviceDescriptionEntry> EthernetMasters = new List<IDeviceDescriptionEntry>();

        /// <summary>
        /// Holds the EtherCAT master while it is checked; the handler checks Contains first, so it
        /// is never added twice.
        /// </summary>
        internal IList<IDeviceDescriptionEntry> RootMasters = new List<IDeviceDescriptionEntry>();

        /// <summary>
        /// Null until OnFormClosing builds it; each tuple is task name, clock interval and task
        /// kind.
        /// </summary>
        public List<Tuple<string, IecTimeInterval, _3S.ElreVia.TaskConfig.KindOfTask>> TasksToCreate { get; private set; }

        public IImplementationObjectFactory SelectedPouImplementationObjectFactory { get; private set; }
        #endregion

        /// <summary>
        /// Pairs a device's id and type with its description; ToString gives the device info name
        /// shown in the drive type label.
        /// </summary>
        internal class DeviceWrapper
        {
            internal DeviceIdAndType IdType { get; private set; }
            internal IDeviceDescription DeviceDesc { get; private set; }

            internal DeviceWrapper(DeviceIdAndType idType, IDeviceDescription description)
            {
                IdType = idType;
                DeviceDesc = description;
            }

            public override string ToString() =>
                DeviceDesc.DeviceInfo.Name;
        }

        /// <summary>
        /// InitializeComponent runs first because every later step fills controls it creates. The
        /// entry factory must exist before the masters list is built from it.
        /// </summary>
        public ControllerProjectWizardForm(string deviceId)
        {
            InitializeComponent();
            _mastersCheckList.AutoItemWidth = true;
            _deviceDescriptionEntryFactory = CoreHelper.CreateInstanceSafe<IDeviceDescriptionEntryFactory>(ObjectGuids.Mcs.DeviceDescriptionEntryFactory);
            OptionalMasters = new List<IDeviceDescriptionEntry>
            {
                _deviceDescriptionEntryFactory.CreateEtherCatMaster(),
                _deviceDescriptionEntryFactory.CreateEthernetIpScanner(),
                _deviceDescriptionEntryFactory.CreateModbusTcpMaster()
            };
            _deviceId = deviceId;
            PopulateDeviceTypes();
            ShowAvailablePouImplementationLanguageOptions();
            PopulateFieldbusMasters();
            Icon = FenveZa.MachineControlStudio.ProjectWizards.Properties.Resources.Controller;
        }

        /// <summary>
        /// Adds one entry for each implementation factory that can be created and does not report
        /// IsAvailable false. A constructor that throws is skipped, so one faulty plug-in cannot
        /// block the rest. The stored option is preselected; when it is Guid.Empty, the ST factory
        /// is preselected instead, and with no match the first item is. Setting the selection
        /// raises SelectedIndexChanged, so the preselection is also written back to the options.
        /// With no entries, nothing is selected.
        /// </summary>
        private void ShowAvailablePouImplementationLanguageOptions()
        {
            ImplObjectFactoryEntry match = null;

            foreach (var guid in ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IImplementationObjectFactory).FullName, null))
            {
                try
                {
                    IImplementationObjectFactory factory = ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(guid);
                    if (factory is IImplementationObjectFactory2 factory2 && !factory2.IsAvailable)
                        continue;

                    var entry = new ImplObjectFactoryEntry(guid, factory);
                    _languageComboBox.Items.Add(entry);

                    if ((OptionsHelper.ImplementationObjectFactory == Guid.Empty &&
                        (guid == ObjectGuids.Elrevia.StImplementationObjectFactory)) ||
                        (guid == OptionsHelper.ImplementationObjectFactory))
                        match = entry;
                }
                catch
                {
                    // we do not want to have any error just because there are object factories that have problems in their construtors
                }
            }

            if (_languageComboBox.Items.Count <= 0)
                return;

            if (match != null)
                _languageComboBox.SelectedItem = match;
            else
                _languageComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Takes the first Controller-type device whose identification id equals _deviceId and
        /// stops there.
        /// </summary>
        private void PopulateDeviceTypes()
        {
            foreach (KeyValuePair<DeviceIdAndType, IDeviceDescription> device in DeviceHelper.FenveZaDevices)
            {
                if (device.Key.ProgrammingType == CTProgramImageType.Controller)
                {
                    var wrapper = new DeviceWrapper(device.Key, device.Value);
                    if (wrapper.DeviceDesc.DeviceIdentification.Id == _deviceId)
                    {
                        SelectedDevice = wrapper;
                        lblDriveType.Text = SelectedDevice.ToString();
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Every item is added unchecked, which matches RootMasters and EthernetMasters starting
        /// out empty.
        /// </summary>
        private void PopulateFieldbusMasters()
        {
            _mastersCheckList.Items.Clear();
            foreach (var master in OptionalMasters)
                if (master.DeviceDescription != null)
                    _mastersCheckList.Items.Add(master, false);
        }

        /// <summary>
        /// ItemCheck fires before the check state changes, so the new state is read from
        /// e.NewValue. The entry goes to RootMasters when it equals what CreateEtherCatMaster
        /// returns, and to EthernetMasters otherwise. Checking adds it once and unchecking removes
        /// it. Any exception is swallowed.
        /// </summary>
        private void OnMasterItemCheck(object sender, ItemCheckEventArgs e)
        {
            try
            {
                IDeviceDescriptionEntry wrapper = _mastersCheckList.Items[e.Index] as IDeviceDescriptionEntry;
                if (wrapper != null)
                {
                    if (wrapper == _deviceDescriptionEntryFactory.CreateEtherCatMaster())
                    {
                        if (e.NewValue == CheckState.Checked)
                        {
                            if (!RootMasters.Contains(wrapper))
                                RootMasters.Add(wrapper);
                        }
                        else
                        {
                            if (RootMasters.Contains(wrapper))
                                RootMasters.Remove(wrapper);
                        }
                    }
                    else
                    {
                        if (e.NewValue == CheckState.Checked)
                        {
                            if (!EthernetMasters.Contains(wrapper))
                                EthernetMasters.Add(wrapper);
                        }
                        else
                        {
                            if (EthernetMasters.Contains(wrapper))
                                EthernetMasters.Remove(wrapper);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Saves the chosen factory's GUID to the options as soon as the selection changes, whether
        /// or not the dialog is later confirmed.
        /// </summary>
        private void OnLanguageComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            ImplObjectFactoryEntry factory = _languageComboBox.SelectedItem as ImplObjectFactoryEntry;
            if (factory != null)
                OptionsHelper.ImplementationObjectFactory = factory.FactoryGuid;
        }

        /// <summary>
        /// Collects the results whether the dialog closes by OK or Cancel. The factory stays null when no
        /// language is selected.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on Cancel too, so these values are set whatever the dialog result.
            NewDeviceName = _deviceNameTextBox.Text;

            SelectedPouImplementationObjectFactory =
                (_languageComboBox.SelectedItem as ImplObjectFactoryEntry)?.Factory;

            TasksToCreate = new List<Tuple<string, IecTimeInterval, _3S.ElreVia.TaskConfig.KindOfTask>>();
            // The kind follows the name. "Cyclic2" contains "Cyclic", so it becomes a Cyclic task
            // with the interval from its editor. "Freewheeling1" becomes Freewheeling with the
            // default interval that GetTaskTimeIfAvailable returns when no editor exists.
            foreach (object item in _tasksCheckedListBox.CheckedItems)
            {
                TasksToCreate.Add(
                    new Tuple<string, IecTimeInterval, _3S.ElreVia.TaskConfig.KindOfTask>(
                        item.ToString(),
                        GetTaskTimeIfAvailable(item.ToString()),
                        item.ToString().Contains("Cyclic") ? _3S.ElreVia.TaskConfig.KindOfTask.Cyclic : _3S.ElreVia.TaskConfig.KindOfTask.Freewheeling)
                );
            }
        }

        /// <summary>
        /// A Cyclic item gains a clock interval editor when checked and loses it when unchecked;
        /// other items only refresh the visibility. The item is read from SelectedItem, not from
        /// e.Index. Visibility is refreshed after the add or remove, so the editor count already
        /// reflects the new state.
        /// </summary>
        private void OnTasksCheckedListBoxItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (!(sender is CheckedListBox))
                return;

            object selectedItem = ((CheckedListBox) sender).SelectedItem;
            if (selectedItem.ToString().Contains("Cyclic"))
            {
                if (e.NewValue == CheckState.Checked)
                {
                    var control = new ClockTaskItem(selectedItem.ToString());
                    flowLayoutPanelClockIntervalEditors.Controls.Add(control);
                    // This puts the control in the correct order in the list since each user control has a list position associated with it
                    flowLayoutPanelClockIntervalEditors.Controls.SetChildIndex(control,control.ListPosition - 1);
                }
                else
                {
                    foreach (ClockTaskItem control in from ClockTaskItem control in flowLayoutPanelClockIntervalEditors.Controls
                                                      where control.TaskName == selectedItem.ToString()
                                                      select control)
                    {
                        flowLayoutPanelClockIntervalEditors.Controls.Remove(control);
                    }
                }
            }

            CheckCyclicSetupVisibility();
        }

        /// <summary>
        /// Returns the interval of the first editor with this task name, or the default value when
        /// there is none, as for freewheeling tasks.
        /// </summary>
        private IecTimeInterval GetTaskTimeIfAvailable(string taskName)
        {
            return (from ClockTaskItem control in flowLayoutPanelClockIntervalEditors.Controls
                    where control.TaskName == taskName
                    select control.Interval).FirstOrDefault();
        }

        /// <summary>
        /// While the name fails ProjectHelper.IsValidObjectName, the error icon shows and OK is
        /// disabled; Cancel stays usable.
        /// </summary>
        private void OnDeviceNameTextChanged(object sender, EventArgs e)
        {
            if (!ProjectHelper.IsValidObjectName(_deviceNameTextBox.Text))
            {
                errorProvider1.SetError(_deviceNameTextBox, "Invalid device name");
                _okButton.Enabled = false;
            }
            else
            {
                errorProvider1.Clear();
                _okButton.Enabled = true;
            }
        }
        /// <summary>
        /// The interval label and panel are shown only while at least one cyclic task has an
        /// editor.
        /// </summary>
        private void CheckCyclicSetupVisibility()
        {
            // we are checking the cyclic tasks
            bool anyItemChecked = (flowLayoutPanelClockIntervalEditors.Controls.Count > 0);
            labelTimeTaskDesc.Visible = anyItemChecked;
            flowLayoutPanelClockIntervalEditors.Visible = anyItemChecked;
        }
    }
}
