/*
 * Presents a wizard page where the user picks a task that the device supports but does not yet
 * have, and can optionally name a POU and choose its implementation language. On Load, the list is
 * filled from the device interpreter's supported tasks and the first entry is selected. That
 * selection flows through the selection handler into the description box and the POU name box,
 * whose TextChanged handler validates the name. Validation results live only in the ErrorProvider,
 * and CanClose reads them back, so the page can close only while the name box has no error text.
 * DeviceObject must be set before the control loads, and SelectedTask is reset to null when the
 * hosting form closes without an OK result.
 */
namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    using _3S.ElreVia.ApplicationObject;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.Core.Online;
    using static _3S.ElreVia.Core.SystemInstances;
    using _3S.ElreVia.DeviceObject;
    using _3S.ElreVia.ImplementationObject;
    using _3S.ElreVia.POUObject;

    using FenveZa.MachineControlStudio.Common;
    using FenveZa.MachineControlStudio.Common.Guids;
    using FenveZa.MachineControlStudio.Common.Helpers;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    public class CTTaskObjectFactoryWizardPage : UserControl, IAddObjectWizardButtonModifier, ICTAddObjectWizard
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox _taskListBox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox _taskDescriptionTextBox;
        private System.Windows.Forms.CheckBox _createPouCheckBox;
        private System.Windows.Forms.Panel _pouPanel;
        private System.Windows.Forms.ComboBox _languageComboBox;
        private System.Windows.Forms.TextBox _pouNameTextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ErrorProvider _errorProvider;

        /// <summary>
        /// Set from the list selection and cleared by OnParentFormClosed when the dialog ends
        /// without OK, so callers read null after a cancel.
        /// </summary>
        public ICTTaskDefinition SelectedTask { get; set; } 

        /// <summary>
        /// Prototype POU object used only for its CheckName syntax check; the name handlers skip
        /// validation entirely when the component manager returns null here.
        /// </summary>
        private readonly IPOUObject _pou =
            ComponentManager.Singleton.CreateInstance<IPOUObject>(ObjectGuids.Elrevia.POUObject);

        public CTTaskObjectFactoryWizardPage()
        {
            InitializeComponent();

            // Parent is null during construction; the hosting form can only be found once the page
            // is attached, which this event reports.
            ParentChanged += OnParentChanged;
        }

        public Control TaskListBox
        {
            get { return _taskListBox; }
        }

        /// <summary>
        /// Replaces the list contents with plain strings; BeginUpdate defers repainting until
        /// EndUpdate, and the finally block restores painting even if enumerating taskNames throws.
        /// </summary>
        public void SetAvailableTaskNames(IEnumerable<string> taskNames)
        {
            _taskListBox.BeginUpdate();

            try
            {
                _taskListBox.Items.Clear();

                foreach (string taskName in taskNames)
                {
                    _taskListBox.Items.Add(taskName);
                }
            }
            finally 
            {
                _taskListBox.EndUpdate();
            }
        }

        public IDeviceObject DeviceObject { get; set; }

        public bool AutoGeneratePou
        {
            get { return _createPouCheckBox.Checked; }
        }

        public string PouName
        {
            get { return _pouNameTextBox.Text; }
        }

        public IImplementationObjectFactory PouImplementationFactory
        {
            // Requires a selected combo item: if no implementation factory was loaded, the cast
            // yields null and reading Factory throws.
            get { return ((ImplObjectFactoryEntry)_languageComboBox.SelectedItem).Factory; }
        }

        void MsTaskObjectFactoryWizardPageLoad(object sender, EventArgs e)
        {
            _taskListBox.Items.Clear();
            
            // Without a device there is nothing to query, so the page shows a placeholder,
            // disables itself and leaves the language list and checkbox in their designer state.
            if (DeviceObject == null)
            {
                _taskListBox.Items.Add("No device object");
                Enabled = false;
                return;
            }
                
            // Items added below are task definition objects, so the list shows each one's
            // DefaultName property instead of its ToString text.
            _taskListBox.DisplayMember = "DefaultName";

            // Snapshot of every task object below the device, scanned once for each supported
            // task.
            List<ICTTaskObject> taskList = new List<ICTTaskObject>(ProjectHelper.FindAllObjectsBelow<ICTTaskObject>(DeviceObject));

            // A supported task is hidden when a task object below the device, whose parent is not
            // the device itself, has the same InternalName; objects without a MetaObject never
            // hide anything. For example, with supported tasks A and B and an existing A task
            // object under a child node, only B is listed.
            foreach (ICTTaskDefinition task in CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().SupportedTasks(DeviceObject))
            {
                bool found = false;

                foreach (ICTTaskObject taskObj in taskList)
                {
                    if (taskObj.MetaObject != null && taskObj.MetaObject.ParentObjectGuid != DeviceObject.MetaObject.ObjectGuid)
                    {
                        if (taskObj.CTTaskDefinition.InternalName == task.InternalName)
                        {
                            found = true;
                            break;
                        }
                    }
                }
                
                // Task not currently in project, add to list
                if (!found)
                {
                    _taskListBox.Items.Add(task);
                }
            }

            // An empty list disables the page; otherwise selecting index 0 raises
            // SelectedIndexChanged, which fills SelectedTask, the description and the POU name
            // before the languages are loaded.
            if (_taskListBox.Items.Count == 0) 
            {
                Enabled = false;
            }
            else
            {
                Enabled = true;
                _taskListBox.SelectedIndex = 0;
            }

            ShowAvailablePouImplementationLanguageOptions();

            // The designer leaves the box unchecked, so on the first load this raises
            // CheckedChanged, which enables the POU panel and validates the prefilled name.
            _createPouCheckBox.Checked = true;
        }

        void TaskListBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // Both SelectedTask and the local variable are direct casts of the selected item, so
            // items here must be task definitions or null.
            SelectedTask = (ICTTaskDefinition)_taskListBox.SelectedItem;

            string taskDescString = string.Empty;
            ICTTaskDefinition task = (ICTTaskDefinition)_taskListBox.SelectedItem;

            // The description is a composite format string that takes the interval minimum as {0}
            // and the maximum as {1}; e.g. "Cycle {0} to {1}" with bounds 1 and 100 gives "Cycle 1
            // to 100". If several definitions share the InternalName, the last one wins, and with
            // none the box is cleared.
            foreach (var cttaskDefinition in CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().SupportedTasks(DeviceObject))
            {
                if (cttaskDefinition.InternalName == task.InternalName)
                {
                    taskDescString = string.Format(
                        CultureInfo.CurrentCulture,
                        cttaskDefinition.Description,
                        cttaskDefinition.IntervalDefinition.Minimum,
                        cttaskDefinition.IntervalDefinition.Maximum);
                }
            }

            _taskDescriptionTextBox.Text = taskDescString;

            // The selected item is null if no tasks are available in the add object window
            if (_taskListBox.SelectedItem != null)
            {
                // Overwrites any name the user typed, and the resulting TextChanged runs
                // CheckPouName again.
                _pouNameTextBox.Text = _taskListBox.SelectedItem.ToString();
            }
        }

        #region IAddObjectWizardButtonModifier Interface

        public string AcceptButtonText
        {
                      get { return Properties.Resources.OK; }
        }

        public string CancelButtonText
        {
            get { return null; }
        }

        public bool ShowAcceptButton
        {
            get { return true; }
        }

        public bool ShowCancelButton
        {
            get { return true; }
        }

        #endregion

        #region ICTAddObjectWizard Interface
        
        public bool CanClose
        {
            // ErrorProvider.GetError returns an empty string when no error is set, so closing is
            // allowed only while the POU name box carries no error text.
            get { return string.IsNullOrEmpty(_errorProvider.GetError(_pouNameTextBox)); }
        }
        
        public event EventHandler<EventArgs> UserEntryCompleted;

        #endregion

        void OnUserEntryCompleted()
        {
            // Raised on a double-click on an item; nothing happens when there are no subscribers.
            if (UserEntryCompleted != null)
            {
                UserEntryCompleted(this, EventArgs.Empty);
            }
        }

        void OnParentChanged(object sender, EventArgs e)
        {
            // Walks up to the top-most ancestor; only when that ancestor is a Form is its Closed
            // event hooked, so a page not yet inside a form subscribes on a later parent change.
            Control control = Parent;
            while (control != null && control.Parent != null)
            {
                control = control.Parent;
            }

            Form parentForm = control as Form;
            if (parentForm != null)
            {
                parentForm.Closed += OnParentFormClosed;
            }
        }

        /// <summary>
        /// This is called when the Add Object dialog is closed.
        /// When the dialog was not accepted, SelectedTask is set to null.
        /// </summary>
        /// <param name="sender"> Parent form </param>
        /// <param name="e"></param>
        void OnParentFormClosed(object sender, EventArgs e)
        {
            Form parent = sender as Form;

            if (parent != null
                && parent.DialogResult != DialogResult.OK)
            {
                SelectedTask = null;
            }
        }

        void TaskListBoxMouseDoubleClick(object sender, MouseEventArgs e)
        {
            // IndexFromPoint returns -1 when the click lands on empty space below the items, so
            // only a double-click on an actual item ends user entry.
            if (_taskListBox.IndexFromPoint(e.Location) != -1)
            { 
                OnUserEntryCompleted();
            }
        }

        void ShowAvailablePouImplementationLanguageOptions()
        {
            ImplObjectFactoryEntry selectedImpFactory = null;
            _languageComboBox.Items.Clear();

            // Walks every plug-in type registered for IImplementationObjectFactory; an exception
            // while creating or adding a factory skips only that factory, and factories not
            // implementing IImplementationObjectFactory2 are treated as available.
            foreach(Guid implGuid in ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IImplementationObjectFactory).FullName, null))
            {
                try
                {
                    // List available pou impl factories
                    IImplementationObjectFactory impFactory = ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(implGuid);

                    IImplementationObjectFactory2 impFactory2 = impFactory as IImplementationObjectFactory2;

                    // Factories that report themselves as unavailable are skipped.
                    if (impFactory2 == null || impFactory2.IsAvailable)
                    {
                        ImplObjectFactoryEntry entry = new ImplObjectFactoryEntry(implGuid, impFactory);
                        _languageComboBox.Items.Add(entry);

                        // Preselection follows the stored preference from OptionsHelper: when none
                        // is stored (Guid.Empty) the ST factory is chosen, otherwise the factory
                        // whose Guid matches it. E.g. with no stored value and ST present, ST is
                        // selected; a stored Guid whose factory is absent falls back to index 0
                        // below.
                        if (OptionsHelper.ImplementationObjectFactory == Guid.Empty && implGuid == ObjectGuids.Elrevia.StImplementationObjectFactory) 
                        {
                            selectedImpFactory = entry;
                        }
                        else if (implGuid == OptionsHelper.ImplementationObjectFactory)
                        {
                            selectedImpFactory = entry;
                        }
                    }
                }
                catch
                {
                    //Ignore implementation factory
                }
            }

            if (_languageComboBox.Items.Count > 0)
            {
                if (selectedImpFactory != null)
                {
                    _languageComboBox.SelectedItem = selectedImpFactory;
                }
                else
                {
                    _languageComboBox.SelectedIndex = 0;
                }
            }
        }

        void CreatePouCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            // Disabling the panel greys out the name and language inputs while no POU is to be
            // created.
            _pouPanel.Enabled = _createPouCheckBox.Checked;

            if (_createPouCheckBox.Checked			// Pou generation has be enabled and
				&& string.IsNullOrEmpty(_pouNameTextBox.Text)	//  there is currently no text for pou name and
				&& _taskListBox.SelectedIndex !=  -1)			// a task has been selected.
            {
                _pouNameTextBox.Text = _taskListBox.SelectedItem.ToString();
            }

            // Unchecking clears a pending name error so CanClose no longer blocks on an unused
            // field; in every other case the name is validated again, but only when a POU
            // prototype exists, because CheckPouName uses _pou.
            if (!_createPouCheckBox.Checked && !string.IsNullOrEmpty(_errorProvider.GetError(_pouNameTextBox)))
            {
                _errorProvider.SetError(_pouNameTextBox, null);
            }
            else if (_pou != null)
            {
                CheckPouName();
            }
        }

        void PouNameTextBoxTextChanged(object sender, EventArgs e)
        {
            if (_pou == null)
            {
                return;
            }

            CheckPouName();
        }
      
        /// <summary>
        /// Runs two checks and stops at the first error: uniqueness inside the device's
        /// application, then name syntax through _pou.CheckName. The caller must ensure _pou is not
        /// null. Without a DeviceObject only the syntax check runs.
        /// </summary>
        void CheckPouName()
        {
            if (DeviceObject != null)
            {
				// Check if the POU name already exists.
                // There should only be one application below a device
                var apps = DeviceObject.FindAllObjectsBelow<IApplicationObject>();

                // Only the first application found below the device is considered.
                IApplicationObject app = null;
                foreach (IApplicationObject testApp in apps)
                {
                    app = testApp;
                    break;
                }

                
                // The uniqueness check applies only when that application belongs to this very
                // device.
                if (app != null 
                    && app.DeviceGuid == DeviceObject.MetaObject.ObjectGuid)
                {
                    Guid metaObjectGuid = Guid.Empty;
                    // The typed name counts as taken whenever the unique name returned here
                    // differs from it, ignoring case.
                    string uniquePouName = ObjectMgr.GetUniqueName(DeviceObject.MetaObject.ProjectHandle, app.MetaObject.ObjectGuid, app.Namespace,
                        _pouNameTextBox.Text, out metaObjectGuid);

                    if (string.Compare(_pouNameTextBox.Text, uniquePouName, StringComparison.OrdinalIgnoreCase) != 0)
                    { 
                        _errorProvider.SetError(_pouNameTextBox, 
                            string.Format(CultureInfo.CurrentCulture, Elrevia.Plugins.ApplicationsProgramming.Commands.AddObject.Strings.CTTaskObjectFactoryWizardPage_ObjectNameExists, _pouNameTextBox.Text));
                        return;
                    }
                }
               
            }

           // Passing null to SetError clears the error; an invalid name gets the error text
           // instead, which also makes CanClose false.
           _errorProvider.SetError(_pouNameTextBox, _pou.CheckName(_pouNameTextBox.Text)
                ? null
                : Elrevia.Plugins.ApplicationsProgramming.Commands.AddObject.Strings.CTTaskObjectFactoryWizardPage_InvalidPOUName);
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the ErrorProvider, which InitializeComponent creates with it as
            // container, so disposing components also releases the provider.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; it also wires the selection, double-click, checkbox, text and Load
        /// handlers, and leaves the checkbox unchecked, which Load relies on to raise
        /// CheckedChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this._taskListBox = new System.Windows.Forms.ListBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._taskDescriptionTextBox = new System.Windows.Forms.TextBox();
            this._createPouCheckBox = new System.Windows.Forms.CheckBox();
            this._pouPanel = new System.Windows.Forms.Panel();
            this._languageComboBox = new System.Windows.Forms.ComboBox();
            this._pouNameTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBox1.SuspendLayout();
            this._pouPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(81, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Available tasks:";
            // 
            // _taskListBox
            // 
            this._taskListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this._taskListBox.FormattingEnabled = true;
            this._taskListBox.Location = new System.Drawing.Point(7, 21);
            this._taskListBox.Name = "_taskListBox";
            this._taskListBox.Size = new System.Drawing.Size(293, 134);
            this._taskListBox.TabIndex = 1;
            this._taskListBox.SelectedIndexChanged += new System.EventHandler(this.TaskListBoxSelectedIndexChanged);
            this._taskListBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TaskListBoxMouseDoubleClick);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top
                | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this._taskDescriptionTextBox);
            this.groupBox1.Location = new System.Drawing.Point(7, 161);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(293, 56);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Task description";
            // 
            // _taskDescriptionTextBox
            // 
            this._taskDescriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._taskDescriptionTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._taskDescriptionTextBox.Location = new System.Drawing.Point(3, 16);
            this._taskDescriptionTextBox.Multiline = true;
            this._taskDescriptionTextBox.Name = "_taskDescriptionTextBox";
            this._taskDescriptionTextBox.ReadOnly = true;
            this._taskDescriptionTextBox.Size = new System.Drawing.Size(287, 37);
            this._taskDescriptionTextBox.TabIndex = 0;
            // 
            // _createPouCheckBox
            // 
            this._createPouCheckBox.AutoSize = true;
            this._createPouCheckBox.Location = new System.Drawing.Point(10, 223);
            this._createPouCheckBox.Name = "_createPouCheckBox";
            this._createPouCheckBox.Size = new System.Drawing.Size(121, 17);
            this._createPouCheckBox.TabIndex = 3;
            this._createPouCheckBox.Text = "Create POU for task";
            this._createPouCheckBox.UseVisualStyleBackColor = true;
            this._createPouCheckBox.CheckedChanged += new System.EventHandler(this.CreatePouCheckBoxCheckedChanged);
            // 
            // _pouPanel
            // 
            this._pouPanel.Controls.Add(this._languageComboBox);
            this._pouPanel.Controls.Add(this._pouNameTextBox);
            this._pouPanel.Controls.Add(this.label3);
            this._pouPanel.Controls.Add(this.label2);
            this._pouPanel.Location = new System.Drawing.Point(10, 246);
            this._pouPanel.Name = "_pouPanel";
            this._pouPanel.Size = new System.Drawing.Size(287, 55);
            this._pouPanel.TabIndex = 4;
            // 
            // _languageComboBox
            // 
            this._languageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._languageComboBox.FormattingEnabled = true;
            this._languageComboBox.Location = new System.Drawing.Point(70, 30);
            this._languageComboBox.Name = "_languageComboBox";
            this._languageComboBox.Size = new System.Drawing.Size(193, 21);
            this._languageComboBox.TabIndex = 2;
            // 
            // _pouNameTextBox
            // 
            this._pouNameTextBox.Location = new System.Drawing.Point(70, 4);
            this._pouNameTextBox.Name = "_pouNameTextBox";
            this._pouNameTextBox.Size = new System.Drawing.Size(193, 20);
            this._pouNameTextBox.TabIndex = 1;
            this._pouNameTextBox.TextChanged += new System.EventHandler(this.PouNameTextBoxTextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(4, 33);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(55, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Language";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(59, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "POU name";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // CTTaskObjectFactoryWizardPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._pouPanel);
            this.Controls.Add(this._createPouCheckBox);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._taskListBox);
            this.Controls.Add(this.label1);
            this.Name = "CTTaskObjectFactoryWizardPage";
            this.Size = new System.Drawing.Size(303, 304);
            this.Load += new System.EventHandler(this.MsTaskObjectFactoryWizardPageLoad);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this._pouPanel.ResumeLayout(false);
            this._pouPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    // Storage class to store the Guid and IImplementationObjectFactory pair
    // inside of Add Object Wizard comboBox.
    class ImplObjectFactoryEntry
    {
        /// <summary>
        /// Keeps the plug-in type Guid that the factory was created from alongside the factory
        /// itself.
        /// </summary>
        public Guid FactoryGuid { get; private set; }
        public IImplementationObjectFactory Factory { get; private set; }

        /// <summary>
        /// Both arguments are required: an empty Guid or a null factory throws
        /// ArgumentNullException.
        /// </summary>
        public ImplObjectFactoryEntry(Guid factoryGuid, IImplementationObjectFactory factory)
        {
            if (factoryGuid == Guid.Empty)
            {
                throw new ArgumentNullException( "factoryGuid");
            }

            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            FactoryGuid = factoryGuid;
            Factory = factory;
        }

        /// <summary>
        /// The combo box has no DisplayMember, so it shows this text, which is the factory's Name.
        /// </summary>
        public override string ToString()
        {
            return Factory.Name;
        }
    }
}
