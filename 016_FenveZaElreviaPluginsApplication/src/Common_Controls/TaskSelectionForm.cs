/*
 * Asks which default tasks to create for a newly added device, and in which POU implementation
 * language. Load fills the language list and the device's supported tasks, pre-checks the first
 * task, and closes at once if the device has none. Checking a cyclic task adds a ClockTaskItem
 * interval editor to the flow panel, and unchecking removes it. The panel and its label show only
 * while an editor exists. Closing with OK fills the public result properties from the selected
 * language and the checked tasks. Each language change is saved in OptionsHelper, so the next
 * dialog preselects it.
 */
using FenveZa.ElreVia.DralaTia.WinForms;
using FenveZa.ElreVia.Plugins.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using FenveZa.MachineControlStudio.Common.Helpers;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ImplementationObject;
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.Common.Guids;
using _3S.ElreVia.TaskConfig;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Common_Controls
{
    /// <summary>
    /// Pops up a form to ask the user to optionally select a task/tasks to create
    /// Creates the selected task and associated POU objects
    /// </summary>
    public partial class TaskSelectionForm : Form
    {
        #region Properties
        /// <summary>
        /// Stays null unless the dialog was closed with OK.
        /// </summary>
        public IImplementationObjectFactory SelectedPouImplementationObjectFactory { get; private set; }
        /// <summary>
        /// Filled only on OK; each checked task maps to its editor's interval, or to null when it
        /// has no editor (non-cyclic tasks).
        /// </summary>
        public Dictionary<ICTTaskDefinition, IecTimeInterval> TasksToCreate { get; private set; }
        /// <summary>
        /// False when TasksToCreate is null (dialog not accepted) or empty.
        /// </summary>
        public bool HasTasksToCreate => TasksToCreate?.Any() ?? false;

        #endregion

        #region Constructor and Events

        ToolTip _okTip;
        ToolTip _cancelTip;

        IDeviceObject _device;

        public TaskSelectionForm(IDeviceObject addedDevice)
        {
            InitializeComponent();

            _okTip = new ToolTip();
            _cancelTip = new ToolTip();

            _device = addedDevice;
            // Appends the device name, e.g. "Add Default Tasks (MyDevice)".
            this.Text += " (" + _device.DeviceInfo.Name + ")";
        }

        private void TaskSelectionForm_Load(object sender, EventArgs e)
        {
            // Tool Tips
            _okTip.SetToolTip(_okButton, "Adds the selected tasks and associated POUs to the application.");
            _cancelTip.SetToolTip(_cancelButton, "Device is added without any tasks or associated POUs.");

            // Setting the combo selection here raises SelectedIndexChanged, which writes the
            // chosen factory GUID back to OptionsHelper.
            ConfigurePouImpLangOptions();

            // Checking the first task inside PopulateTasks raises ItemCheck, so a cyclic first
            // task already has its interval editor when the form appears.
            if (!PopulateTasks())
            {
                // there are no tasks force close the Task configuration dialog
                Close();
            }

            Form mainForm = WinFormsHelper.GetParentWinFrameForm();
            // Uses only the main form's width and height, not its position. With a main form 1600
            // wide and this form 600 wide, X = 800 - 300 = 500.
            if (mainForm != null) Location = new Point(mainForm.Width / 2 - this.Width / 2, mainForm.Height / 2 - this.Height / 2);

        }

        private void TaskSelectionForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.DialogResult == DialogResult.OK)
            {
                // The combo holds only ImplObjectFactoryEntry items, so the cast takes the factory
                // of whichever entry is selected.
                SelectedPouImplementationObjectFactory = ((ImplObjectFactoryEntry)_languageComboBox.SelectedItem).Factory;

                TasksToCreate = new Dictionary<ICTTaskDefinition, IecTimeInterval>();
                foreach (object checkedItem in _tasksCheckedListBox.CheckedItems)
                {
                    // The interval is looked up by the same task instance; a task without a
                    // matching editor stores null.
                    TasksToCreate.Add((ICTTaskDefinition)checkedItem, GetTaskTimeIfAvailable(checkedItem as ICTTaskDefinition));
                }
            }
        }

        private void OnTasksCheckedListBoxItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (sender is CheckedListBox)
            {
                // Uses the item being toggled, taken from the event's index rather than the
                // selection.
                var item = (sender as CheckedListBox).Items[e.Index];
                // Only cyclic tasks get an interval editor. ItemCheck fires before the check state
                // changes, so e.NewValue gives the state being applied.
                if (item is ICTTaskDefinition && (item as ICTTaskDefinition).KindOfTask == KindOfTask.CT_TASK_CYCLIC)
                {
                    // Clock task inserted into checked list box
                    if (e.NewValue == CheckState.Checked)
                    {
                        flowLayoutPanelClockIntervalEditors.Controls.Add(new ClockTaskItem(item as ICTTaskDefinition));

                        foreach (var controlChild in flowLayoutPanelClockIntervalEditors.Controls)
                        {
                            // Every child is cast to ClockTaskItem and moved to its ListPosition,
                            // so the panel's order follows that value rather than the order of
                            // checking.
                            flowLayoutPanelClockIntervalEditors.Controls.SetChildIndex((controlChild as Control), (controlChild as ClockTaskItem).ListPosition);
                        }
                    }
                    // Clock task removed from checked list box
                    else
                    {
                        foreach (var controlChild in flowLayoutPanelClockIntervalEditors.Controls)
                        {
                            // Matches by reference, so only the editor built for this exact task
                            // definition is removed.
                            if (controlChild is ClockTaskItem && ReferenceEquals((controlChild as ClockTaskItem).TaskDefinition, item))
                            {
                                flowLayoutPanelClockIntervalEditors.Controls.Remove(controlChild as Control);
                            }
                        }
                    }
                }
                // Runs after every toggle, cyclic or not, to keep the editor panel and its label
                // in step with the editor count.
                CheckCyclicSetupVisibility();
            }
        }

        private void OnLanguageComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            ImplObjectFactoryEntry storedPouLang;

            if ((storedPouLang = _languageComboBox.SelectedItem as ImplObjectFactoryEntry) != null)
            {
                // Persists the choice; ConfigurePouImpLangOptions reads it to preselect the
                // language next time.
                OptionsHelper.ImplementationObjectFactory = storedPouLang.FactoryGuid;
            }
        }
        #endregion

        private void ConfigurePouImpLangOptions()
        {
            ImplObjectFactoryEntry storedPouLang = null;

            // Enumerates every plug-in type registered as an IImplementationObjectFactory.
            foreach (Guid g in ComponentManager.Singleton.PlugInCache.GetTypesFast(
                typeof(IImplementationObjectFactory).FullName, null))
            {
                try
                {
                    IImplementationObjectFactory f = ComponentManager.Singleton.CreateInstance
                        <IImplementationObjectFactory>(g);
                    // Factories that report themselves unavailable are left out of the list.
                    if (f is IImplementationObjectFactory2 &&
                        !(f as IImplementationObjectFactory2).IsAvailable)
                        continue;
                    ImplObjectFactoryEntry e = new ImplObjectFactoryEntry(g, f);
                    _languageComboBox.Items.Add(e);
                    // Preselects the stored factory. When nothing is stored (Guid.Empty), it
                    // preselects the ST factory instead.
                    if ((OptionsHelper.ImplementationObjectFactory == System.Guid.Empty &&
                        g == ObjectGuids.Elrevia.StImplementationObjectFactory) ||
                        g == OptionsHelper.ImplementationObjectFactory)
                        storedPouLang = e;
                }
                catch { }
            }
            // With no factories listed, nothing is selected.
            if (_languageComboBox.Items.Count > 0)
            {
                if (storedPouLang != null)
                    _languageComboBox.SelectedItem = storedPouLang;
                else
                    _languageComboBox.SelectedIndex = 0;
            }
        }


        /// <summary>
        /// Returns true only when a device interpreter exists and it reports at least one supported
        /// task.
        /// </summary>
        private bool PopulateTasks()
        {
            bool hasTasks = false;

            _tasksCheckedListBox.BeginUpdate();
            _tasksCheckedListBox.Items.Clear();
            // Overrides the designer's column width of 250.
            _tasksCheckedListBox.ColumnWidth = 150;

            // Only populate tasks if device supports
            ICTDeviceInterpreter cTDeviceInterpreter;
            if ((cTDeviceInterpreter = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ICTDeviceInterpreter>()) != null)
            {
                foreach (ICTTaskDefinition def in cTDeviceInterpreter.SupportedTasks(_device))
                {
                    _tasksCheckedListBox.Items.Add(def);
                }

                // check cyclic checkbox by default
                if (_tasksCheckedListBox.Items?.Count > 0)
                {
                    // The first supported task is pre-checked.
                    _tasksCheckedListBox.SetItemChecked(0, true);
                    hasTasks = true;
                }
            }
            
            _tasksCheckedListBox.EndUpdate();

            return hasTasks;
        }

        private void CheckCyclicSetupVisibility()
        {
            // The editors and their description label are shown only while at least one interval
            // editor exists.
            bool visible = (flowLayoutPanelClockIntervalEditors.Controls.Count !=0) ?
                true : false;
            flowLayoutPanelClockIntervalEditors.Visible =
                labelTimeTaskDesc.Visible = visible;
        }

        /// <summary>
        /// Returns the interval of the editor built for this exact task instance, or null when none
        /// exists.
        /// </summary>
        private IecTimeInterval GetTaskTimeIfAvailable(ICTTaskDefinition checkedItem)
        {
            foreach (var controlChild in flowLayoutPanelClockIntervalEditors.Controls)
            {
                if (controlChild is ClockTaskItem && ReferenceEquals((controlChild as ClockTaskItem).TaskDefinition, checkedItem))
                {
                    return (controlChild as ClockTaskItem).Interval;
                }
            }
            return null;
        }
    }
}
