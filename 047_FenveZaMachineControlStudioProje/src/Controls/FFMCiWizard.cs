/*
 * Builds a wizard page for the onboard MCi device and holds the choices made on it until the
 * page's form closes. Construction creates a device object for the fixed identifier, fills the
 * task list with the tasks the device interpreter supports, checks the first one, hides the remote
 * axis row and lists the POU languages. Checking a cyclic task adds an interval editor to the flow
 * panel, and unchecking it removes that editor again. The axis spin boxes update their counts as
 * they change, while the language factory and the task map are only captured in the parent form's
 * closing handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ImplementationObject;
using FenveZa.ElreVia.DralaTia.WinForms;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.ElreVia.Plugins.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.ProjectBuilder;
using FenveZa.MachineControlStudio.ProjectWizards.Properties;
using _3S.ElreVia.TaskConfig;

namespace FenveZa.MachineControlStudio.ProjectWizards.Controls
{
    public partial class FFMCiWizard : UserControl
    {
        /// <summary>
        /// Used twice when the device object is created: as a Create argument and as the key for
        /// looking up the latest version string.
        /// </summary>
        private const string ffMciId = "1060 0314";

        /// <summary>
        /// Filled on the first read of DeviceFactory and reused after that.
        /// </summary>
        private IObjectFactory _deviceFactory;

        public FFMCiWizard(Form parentForm)
        {
            InitializeComponent();
            // The results are only copied out when the parent form closes, so callers must read
            // them after that event.
            parentForm.FormClosing += ParentForm_FormClosing;
            // The remote spin box is hidden, so the user cannot change it and RemoteAxisCount
            // stays 0.
            HideRemoteAxisSelection();
            // Must run after InitializeComponent, because checking item 0 raises ItemCheck through
            // the handler the designer wires up, which may add a cyclic editor.
            ConfigureWizardOptions();
            ProjectWizardHelper.ShowAvailablePouImplementationLanguageOptions(_languageComboBox);
        }        

        private IObjectFactory DeviceFactory
        {
            get
            {
                return _deviceFactory ??
                       (_deviceFactory =
                           ComponentManager.Singleton.CreateInstance<IObjectFactory>(ObjectGuids.Elrevia.
                               DeviceObjectFactory));
            }
        }

        internal IImplementationObjectFactory SelectedPouImplementationObjectFactory { get; private set; }

        /// <summary>
        /// Set only by the ValueChanged handlers, so it is 0 until the user changes the spin box.
        /// The designer limits drive axes to 1 and the other axis kinds to 10.
        /// </summary>
        internal int DriveAxisCount { get; private set; }

        internal int EncoderAxisCount { get; private set; }

        internal int VirtualAxisCount { get; private set; }

        /// <summary>
        /// Stays null until the parent form starts closing.
        /// </summary>
        internal Dictionary<ICTTaskDefinition, IecTimeInterval> TasksToCreate { get; private set; }

        internal int RemoteAxisCount { get; private set; }

        private void NumericUpDownDriveAxis_ValueChanged(object sender, EventArgs e)
        {
            DriveAxisCount = (int)numericUpDownDriveAxis.Value;
        }

        private void NumericUpDownEncoderAxis_ValueChanged(object sender, EventArgs e)
        {
            EncoderAxisCount = (int)numericUpDownEncoderAxis.Value;
        }

        private void NumericUpDownVirtualAxis_ValueChanged(object sender, EventArgs e)
        {
            VirtualAxisCount = (int)numericUpDownVirtualAxis.Value;
        }

        private void NumericUpDownRemoteAxis_ValueChanged(object sender, EventArgs e)
        {
            RemoteAxisCount = (int)numericUpDownRemoteAxis.Value;
        }

        /// <summary>
        /// Shows/hides controls for cyclic setup according to when cyclic tasks are selected/deselected
        /// </summary>
        private void OnTasksCheckedListBoxItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (sender is CheckedListBox)
            {
                var listBox = sender as CheckedListBox;
                // ItemCheck fires before the check state changes, so the code reads the new state
                // from e.NewValue rather than from CheckedItems.
                var selectedItem = listBox.Items[e.Index];
                if (selectedItem is ICTTaskDefinition &&
                    ((ICTTaskDefinition)selectedItem).KindOfTask == KindOfTask.Cyclic)
                {
                    if (e.NewValue == CheckState.Checked)
                    {
                        flowLayoutPanelClockIntervalEditors.Controls.Add(new ClockTaskItem(selectedItem
                            as ICTTaskDefinition));

                        // order the tasks so priority is corresponding with index
                        foreach (Control ctrl in flowLayoutPanelClockIntervalEditors.Controls)
                        {
                            // Each editor is moved to its ListPosition, so the panel order follows
                            // the task order in the list.
                            flowLayoutPanelClockIntervalEditors.Controls.SetChildIndex(ctrl,
                                ((ClockTaskItem)ctrl).ListPosition);
                        }
                    }
                    else
                    {
                        foreach (Control ctrl in flowLayoutPanelClockIntervalEditors.Controls)
                        {
                            if (ctrl is ClockTaskItem && ((ClockTaskItem)ctrl).TaskDefinition == selectedItem)
                            {
                                flowLayoutPanelClockIntervalEditors.Controls.Remove(ctrl as Control);
                            }
                        }
                    }
                }

                // Runs for every item, cyclic or not, so the panel and its label are hidden
                // whenever no editors remain.
                CheckCyclicSetupVisibility();
            }
        }

        private void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The factory stays null when no language is selected.
            SelectedPouImplementationObjectFactory = (_languageComboBox.SelectedItem as ImplObjectFactoryEntry)?.Factory;
            // A new map is built on each close, so it holds only the tasks checked at that moment.
            TasksToCreate = new Dictionary<ICTTaskDefinition, IecTimeInterval>();
            foreach (var taskDef in _tasksCheckedListBox.CheckedItems)
            {
                // The editor panel is passed in so the helper can look up this task's interval
                // among the ClockTaskItem controls.
                TasksToCreate.Add(taskDef as ICTTaskDefinition,
                    ProjectWizardHelper.GetTaskTimeIfAvailable(taskDef as ICTTaskDefinition, 
                    flowLayoutPanelClockIntervalEditors.Controls));
            }
        }

        private void HideRemoteAxisSelection() 
        {
            labelRemoteAxis.Visible = numericUpDownRemoteAxis.Visible = pictureBoxRemoteAxis.Visible = false;
            // Gives back the 20 pixels taken by the hidden remote row.
            groupBoxPlcOpen.Height = groupBoxPlcOpen.Height - 20;
        }

        private void ConfigureWizardOptions()
        {
            try
            {
                // EndUpdate is called in the finally block, so the list redraws even if creating
                // the device or querying its tasks throws.
                _tasksCheckedListBox.BeginUpdate();
                var interpreter = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ICTDeviceInterpreter>();

                var mciDesc =
                    (IDeviceObject)DeviceFactory.Create(new string[]
                                { "4096", 
                                  ffMciId, 
                                  FenveZa.Elrevia.Plugins.ApplicationsProgramming.DeviceHelper.LatestVersionAsString(ffMciId) });

                // Replaces the designer's column width of 250.
                _tasksCheckedListBox.ColumnWidth = 150;
                foreach (var task in interpreter.SupportedTasks(mciDesc))
                {
                    _tasksCheckedListBox.Items.Add(task);
                }

                // If the interpreter returns no tasks, index 0 is out of range and this call
                // throws.
                _tasksCheckedListBox.SetItemChecked(0, true);
            }
            finally
            {
                _tasksCheckedListBox.EndUpdate();
            }
        }

        private void CheckCyclicSetupVisibility()
        {
            // Visibility depends only on how many editors are in the panel.
            if (flowLayoutPanelClockIntervalEditors.Controls.Count == 0)
            {
                labelTimeTaskDesc.Visible = false;
                flowLayoutPanelClockIntervalEditors.Visible = false;
            }
            else
            {
                labelTimeTaskDesc.Visible = true;
                flowLayoutPanelClockIntervalEditors.Visible = true;
            }
        }
    }
}
