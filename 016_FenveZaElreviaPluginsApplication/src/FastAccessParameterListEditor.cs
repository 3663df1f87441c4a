namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    using System;
    using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Fast_Parameter_Access;
    using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Properties;
    using FenveZa.MachineControlStudio.Common;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.Core.OnlineHelp;
    using _3S.ElreVia.Core.Printing;
    using _3S.ElreVia.Core.Views;
    using _3S.ElreVia.DeviceEditor;
    using FenveZa.MachineControlStudio.Common.ExtensionMethods;
    using System.Windows.Forms;

    /// <summary>
    /// Provides the visual representation of fast access parameter list data.
    /// </summary>
    [TypeGuid("{814E8E39-AD34-4439-BCF3-4FD727AFB172}")]
    [AssociatedOnlineHelpTopic("devices.chm::/fast_access_parameters.htm")]
    public class FastAccessParameterListEditor : UserControl, IEditor, IEditorView, IPrintable
    {        
        /// <summary>
        /// Defines the maximum number of entries a customer can enter in a list for fast access. NOTE: 10 is the max number supported by the DSPs.
        /// </summary>
        private const int MaximumListLength = 10;

        /// <summary>
        /// The object displayed by this editor as retrieved from the object manager.
        /// </summary>
        private IMetaObject _metaObject;

        /// <summary>
        /// The handle of the ElreVia project.
        /// </summary>
        private int _projectHandle;
        
        /// <summary>
        /// The GUID of the data object displayed by this editor.
        /// </summary>
        private Guid _objectGuid;

        /// <summary>
        /// Label showing the list instructions.
        /// </summary>
        private Label _label3;

        /// <summary>
        /// Button removing the selected entries.
        /// </summary>
        private Button _removeButton;

        /// <summary>
        /// Group box holding the controls for adding a parameter.
        /// </summary>
        private GroupBox _groupBox2;

        /// <summary>
        /// Combo box for the parameter name (hidden).
        /// </summary>
        private ComboBox _paramNameComboBox;

        /// <summary>
        /// Button adding the entered parameter.
        /// </summary>
        private Button _addButton;

        /// <summary>
        /// Combo box for the menu name (hidden).
        /// </summary>
        private ComboBox _menuNameComboBox;

        /// <summary>
        /// Label of the parameter name.
        /// </summary>
        private Label _label6;

        /// <summary>
        /// Label of the parameter number.
        /// </summary>
        private Label _label5;

        /// <summary>
        /// Label of the menu name.
        /// </summary>
        private Label _label4;

        /// <summary>
        /// Label of the menu number.
        /// </summary>
        private Label _label2;

        /// <summary>
        /// List box showing the fast access parameters.
        /// </summary>
        private ListBox _parametersListBox;

        /// <summary>
        /// Entry of the parameter number.
        /// </summary>
        private LzNumericUpDown _parameterNumUpDown;

        /// <summary>
        /// Entry of the menu number.
        /// </summary>
        private LzNumericUpDown _menuNumUpDown;

        /// <summary>
        /// Initializes a new instance of the <see cref="FastAccessParameterListEditor"/> class.
        /// </summary>
        public FastAccessParameterListEditor()
        {
            InitializeComponent();
        }

        

        /// <summary>
        /// Sets the object to display in the editor.
        /// </summary>
        /// <param name="nProjectHandle">The ElreVia handle of the project containing the object to edit.</param>
        /// <param name="objectGuid">The GUID of the object to edit.</param>
        /// <seealso cref="_3S.ElreVia.Core.Objects.IEditor.SetObject(System.Int32,System.Guid)"/>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // The cached meta object belongs to the previous object, so it is cleared to force a
            // fresh fetch for the new GUID.
            _metaObject = null;
            _projectHandle = nProjectHandle;
            _objectGuid = objectGuid;
        }

        /// <summary>
        /// Initiates an update of the view.
        /// </summary>
        /// <seealso cref="_3S.ElreVia.Core.Objects.IEditor.Reload()" />
        public void Reload()
        {
            // Clearing the cache first makes the refresh read the current stored object rather
            // than a stale copy.
            _metaObject = null;
            ShowParameterList();
        }

        /// <summary>
        /// Asks the editor to save its contents via the object manager.
        /// </summary>
        /// <param name="bCommit"><see langword="true" /> to save the object commit mode, <see langword="false" /> (the default) to save in direct mode.</param>
        /// <seealso cref="_3S.ElreVia.Core.Objects.IEditor.Save(System.Boolean)" />
        public void Save(bool bCommit)
        {
            // Only a copy fetched for modification is written back; a read-only copy is left
            // alone.
            if (_metaObject != null && _metaObject.IsToModify)
            {
                _3S.ElreVia.Core.SystemInstances.ObjectMgr.SetObject(_metaObject, bCommit, this);
                // After writing, the cached copy is released so the next access fetches the object
                // again.
                _metaObject = null;
            }
        }

        /// <summary>
        /// Gets the object to be displayed in the editor for reading via the object manager.
        /// </summary>
        /// <returns>The meta data of the object to display.</returns>
        /// <seealso cref="_3S.ElreVia.Core.Objects.IEditor.GetObjectToRead()" />
        public IMetaObject GetObjectToRead()
        {
            // The read copy is cached and reused until Reload, Save or SetObject clears it.
            return _metaObject ?? (_metaObject = _3S.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(_projectHandle, _objectGuid));
        }

        /// <summary>
        /// Gets the object to be displayed in the form for modifying via the object manager.
        /// </summary>
        /// <returns>The object to display.</returns>
        /// <seealso cref="_3S.ElreVia.Core.Objects.IEditor.GetObjectToModify()" />
        public IMetaObject GetObjectToModify()
        {
            try
            {
                // An existing modifiable copy is reused so that repeated edits all go to the same
                // object before it is saved.
                if (_metaObject != null && _metaObject.IsToModify)
                {
                    return _metaObject;
                }

                _metaObject = _3S.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToModify(_projectHandle, _objectGuid);
            }
            catch
            {
                // Any failure to get a modifiable copy, such as a locked or read-only project, is
                // swallowed and reported as null. Callers treat null as meaning the edit is not
                // possible.
                _metaObject = null;
            }

            return _metaObject;
        }

        /// <summary>
        /// Gets the containing ElreVia project's project handle if this editor is associated with a project object.
        /// </summary>
        /// <value>The handle of the project to which this editor belongs; a value of 0 indicates an unspecified handle, a value of -1 indicates that the editor does not belong to a project.</value>
        /// <seealso cref="_3S.ElreVia.Core.Objects.IEditor.ProjectHandle"/>
        public int ProjectHandle
        {
            get { return _projectHandle; }
        }

        /// <summary>
        /// Gets the ID which is used as the GUID of the object being edited.
        /// </summary>
        /// <value>The Guid of the object to be edited.</value>
        /// <seealso cref="_3S.ElreVia.Core.Objects.IEditor.ObjectGuid"/>
        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        /// <summary>
        /// Determines whether the editor is able to execute a command in its current state.
        /// </summary>
        /// <param name="commandGuid">The GUID the identifies the standard command.</param>
        /// <returns><see langword="true"/> if the editor can execute the standard command, <see langword="false" />. otherwise.</returns>
        /// <seealso cref="_3S.ElreVia.Core.Views.IView.CanExecuteStandardCommand(System.Guid)"/>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // The editor supports no standard commands such as copy or paste.
            return false;
        }

        /// <summary>
        /// Executes a standard command.
        /// </summary>
        /// <param name="commandGuid">The GUID the identifies the standard command.</param>
        /// <seealso cref="_3S.ElreVia.Core.Views.IView.ExecuteStandardCommand(System.Guid)"/>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        /// <summary>
        /// Gets the control.
        /// </summary>
        /// <value>The control.</value>
        /// <seealso cref="_3S.ElreVia.Core.Views.IView.Control" />
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Gets a collection of panes of the view which may display some panels.
        /// </summary>
        /// <value>an array of controls that display some view panes (message box, info box, toolbar, etc.).</value>
        /// <seealso cref="_3S.ElreVia.Core.Views.IView.Panes"/>
        public Control[] Panes
        {
            get { return null; }
        }

        /// <summary>
        /// Gets a short text describing the view.
        /// </summary>
        /// <value>The caption of the view.</value>
        /// <seealso cref="_3S.ElreVia.Core.Views.IView.Caption"/>
        public string Caption
        {
            get { return Resources.FastAccessParameterList; }
        }

        /// <summary>
        /// Gets a descriptive text about the view.
        /// </summary>
        /// <value>The descriptions of the view.</value>
        /// <seealso cref="_3S.ElreVia.Core.Views.IView.Description"/>
        public string Description
        {
            get { return Resources.CreateFastAccessListWizardTitle; }
        }

        /// <summary>
        /// Gets a 16x16 pixel icon that is displayed in the tab labeled with the caption, for example.
        /// </summary>
        /// <value>The small icon of the view.</value>
        /// <seealso cref="_3S.ElreVia.Core.Views.IView.SmallIcon"/>
        public System.Drawing.Icon SmallIcon
        {
            get { return Resources.fast16.ToIcon(); }
        }

        /// <summary>
        /// Gets a 32x32 pixel icon that can be displayed when the user places the mouse over the tab labeled with the caption, for example or in the taskbar.
        /// </summary>
        /// <value>The large icon.</value>
        /// <seealso cref="_3S.ElreVia.Core.Views.IView.LargeIcon"/>
        public System.Drawing.Icon LargeIcon
        {
            get { return Resources.fast32.ToIcon(); }
        }

        /// <summary>
        /// Gets the contextual information docking position.
        /// </summary>
        /// <seealso cref="_3S.ElreVia.Core.Views.IView.DefaultDockingPosition"/>
        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Document; }
        }

        /// <summary>
        /// Gets the possible contextual information docking positions.
        /// </summary>
        /// <seealso cref="_3S.ElreVia.Core.Views.IView.PossibleDockingPositions"/>
        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Document; }
        }

        /// <summary>
        /// Marks the specified range of content.
        /// </summary>
        /// <param name="nPosition">The starting position.</param>
        /// <param name="nLength">Length of the range.</param>
        /// <param name="tag">The tag.</param>
        /// <seealso cref="_3S.ElreVia.Core.Views.IView.Mark(System.Int64,System.Int32,System.Object)"/>
        public void Mark(long nPosition, int nLength, object tag)
        { 
        }

        /// <summary>
        /// Removes all marks with the specified tag from the view.
        /// </summary>
        /// <param name="tag">The tag of the marks to delete.</param>
        /// <seealso cref="_3S.ElreVia.Core.Views.IView.UnmarkAll(System.Object)"/>
        public void UnmarkAll(object tag)
        {
        }

        /// <summary>
        /// Marks and selects the specified range of content.
        /// </summary>
        /// <param name="nPosition">The starting position.</param>
        /// <param name="nLength">Length of the range.</param>
        /// <seealso cref="_3S.ElreVia.Core.Views.IView.Select(System.Int64,System.Int32)"/>
        public void Select(long nPosition, int nLength)
        {
        }

        /// <summary>
        /// Gets the current selection.
        /// </summary>
        /// <param name="nPosition">The starting position.</param>
        /// <param name="nLength">Length of the selection range.</param>
        /// <seealso cref="_3S.ElreVia.Core.Views.IView.GetSelection(System.Int64@,System.Int32@)"/>
        public void GetSelection(out long nPosition, out int nLength)
        {
            // -1 together with length 0 reports that there is no selection.
            nPosition = -1;
            nLength = 0;
        }

        /// <summary>
        /// Compares two positions of content.
        /// </summary>
        /// <param name="nPosition1">The first position.</param>
        /// <param name="nPosition2">The second position.</param>
        /// <returns>-1 if <c>nPosition1</c> comes before <c>nPosition2</c>, 0 if they are the same, and 1 if <c>nPosition1</c> comes after <c>nPosition2</c>.</returns>
        /// <seealso cref="_3S.ElreVia.Core.Views.IView.ComparePositions(System.Int64,System.Int64)"/>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            return 0;
        }

        /// <summary>
        /// Gets the editor.
        /// </summary>
        /// <value>The editor.</value>
        /// <seealso cref="_3S.ElreVia.Core.Views.IView.Editor" />
        public IEditor Editor
        {
            get { return this; }
        }

        #region Private Methods

        /// <summary>
        /// Creates and lays out the child controls of the editor.
        /// </summary>
        private void InitializeComponent()
        {
            _removeButton = new Button();
            _groupBox2 = new GroupBox();
            _parameterNumUpDown = new LzNumericUpDown();
            _menuNumUpDown = new LzNumericUpDown();
            _paramNameComboBox = new ComboBox();
            _addButton = new Button();
            _menuNameComboBox = new ComboBox();
            _label6 = new Label();
            _label5 = new Label();
            _label4 = new Label();
            _label2 = new Label();
            _label3 = new Label();
            _parametersListBox = new ListBox();
            _groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)_parameterNumUpDown).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_menuNumUpDown).BeginInit();
            SuspendLayout();

            // remove button
            _removeButton.Location = new System.Drawing.Point(490, 47);
            _removeButton.Name = "_removeButton";
            _removeButton.Size = new System.Drawing.Size(75, 23);
            _removeButton.TabIndex = 4;
            _removeButton.Text = "&Remove";
            _removeButton.UseVisualStyleBackColor = true;
            _removeButton.Click += RemoveButtonClick;

            // group box for adding parameters
            _groupBox2.Controls.Add(_parameterNumUpDown);
            _groupBox2.Controls.Add(_menuNumUpDown);
            _groupBox2.Controls.Add(_paramNameComboBox);
            _groupBox2.Controls.Add(_addButton);
            _groupBox2.Controls.Add(_menuNameComboBox);
            _groupBox2.Controls.Add(_label6);
            _groupBox2.Controls.Add(_label5);
            _groupBox2.Controls.Add(_label4);
            _groupBox2.Controls.Add(_label2);
            _groupBox2.Location = new System.Drawing.Point(5, 235);
            _groupBox2.Name = "_groupBox2";
            _groupBox2.Size = new System.Drawing.Size(566, 158);
            _groupBox2.TabIndex = 3;
            _groupBox2.TabStop = false;
            _groupBox2.Text = "Add parameter to list";

            // parameter number
            _parameterNumUpDown.Location = new System.Drawing.Point(152, 73);
            _parameterNumUpDown.Maximum = 200M;
            _parameterNumUpDown.MinWidth = 3;
            _parameterNumUpDown.Name = "_parameterNumUpDown";
            _parameterNumUpDown.Size = new System.Drawing.Size(82, 20);
            _parameterNumUpDown.TabIndex = 2;

            // menu number
            _menuNumUpDown.Location = new System.Drawing.Point(152, 20);
            _menuNumUpDown.MinWidth = 2;
            _menuNumUpDown.Name = "_menuNumUpDown";
            _menuNumUpDown.Size = new System.Drawing.Size(82, 20);
            _menuNumUpDown.TabIndex = 0;

            // parameter name
            _paramNameComboBox.Enabled = false;
            _paramNameComboBox.FormattingEnabled = true;
            _paramNameComboBox.Location = new System.Drawing.Point(152, 99);
            _paramNameComboBox.Name = "_paramNameComboBox";
            _paramNameComboBox.Size = new System.Drawing.Size(342, 21);
            _paramNameComboBox.TabIndex = 3;
            _paramNameComboBox.Visible = false;

            // add button
            _addButton.Location = new System.Drawing.Point(404, 126);
            _addButton.Name = "_addButton";
            _addButton.Size = new System.Drawing.Size(75, 23);
            _addButton.TabIndex = 4;
            _addButton.Text = "&Add";
            _addButton.UseVisualStyleBackColor = true;
            _addButton.Click += AddButtonClick;

            // menu name
            _menuNameComboBox.Enabled = false;
            _menuNameComboBox.FormattingEnabled = true;
            _menuNameComboBox.Location = new System.Drawing.Point(152, 46);
            _menuNameComboBox.Name = "_menuNameComboBox";
            _menuNameComboBox.Size = new System.Drawing.Size(342, 21);
            _menuNameComboBox.TabIndex = 1;
            _menuNameComboBox.Visible = false;

            // labels
            _label6.AutoSize = true;
            _label6.Location = new System.Drawing.Point(23, 103);
            _label6.Name = "_label6";
            _label6.Size = new System.Drawing.Size(84, 13);
            _label6.TabIndex = 0;
            _label6.Text = "Parameter name";
            _label6.Visible = false;

            _label5.AutoSize = true;
            _label5.Location = new System.Drawing.Point(23, 76);
            _label5.Name = "_label5";
            _label5.Size = new System.Drawing.Size(93, 13);
            _label5.TabIndex = 0;
            _label5.Text = "Parameter number";

            _label4.AutoSize = true;
            _label4.Location = new System.Drawing.Point(23, 49);
            _label4.Name = "_label4";
            _label4.Size = new System.Drawing.Size(63, 13);
            _label4.TabIndex = 0;
            _label4.Text = "Menu name";
            _label4.Visible = false;

            _label2.AutoSize = true;
            _label2.Location = new System.Drawing.Point(23, 22);
            _label2.Name = "_label2";
            _label2.Size = new System.Drawing.Size(72, 13);
            _label2.TabIndex = 0;
            _label2.Text = "Menu number";

            _label3.AutoSize = true;
            _label3.Location = new System.Drawing.Point(11, 15);
            _label3.Name = "_label3";
            _label3.Size = new System.Drawing.Size(215, 13);
            _label3.TabIndex = 0;
            _label3.Text = "Enter parameters to register for Fast Access:";

            // parameters list
            _parametersListBox.FormattingEnabled = true;
            _parametersListBox.Location = new System.Drawing.Point(12, 47);
            _parametersListBox.Name = "_parametersListBox";
            _parametersListBox.SelectionMode = SelectionMode.MultiExtended;
            _parametersListBox.Size = new System.Drawing.Size(472, 173);
            _parametersListBox.TabIndex = 3;
            _parametersListBox.SelectedIndexChanged += ParametersListBoxSelectedIndexChanged;

            // editor
            Controls.Add(_label3);
            Controls.Add(_parametersListBox);
            Controls.Add(_groupBox2);
            Controls.Add(_removeButton);
            Name = "FastAccessParameterListEditor";
            Size = new System.Drawing.Size(573, 431);
            Load += FastAccessParameterListEditorLoad;
            _groupBox2.ResumeLayout(false);
            _groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)_parameterNumUpDown).EndInit();
            ((System.ComponentModel.ISupportInitialize)_menuNumUpDown).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Gets the parameter list to modify.
        /// </summary>
        /// <returns>null if the parameter list object could not be obtained; the list to modify if it was successful.</returns>
        private IFastAccessParameterListObject GetParameterListToModify()
        {
            // A cached read copy is not modifiable, so GetObjectToModify asks the object manager
            // again in that case.
            var mo = GetObjectToModify();
            if (mo != null && mo.IsToModify)
            {
                // The cast assumes the edited object is a parameter list; the editor factory only
                // accepts that type.
                return (IFastAccessParameterListObject)mo.Object;
            }

            return null;
        }

        /// <summary>
        /// Gets the parameter list object for reading purposes.
        /// </summary>
        /// <returns>null if the parameter list object could not be obtained; the list to modify if it was successful.</returns>
        private IFastAccessParameterListObject GetParameterListToRead()
        {
            var mo = GetObjectToRead();
            if (mo != null)
            {
                return (IFastAccessParameterListObject)mo.Object;
            }

            return null;
        }

        /// <summary>
        /// Initiates an update of the list box.
        /// </summary>
        private void ShowParameterList()
        {
            UpdateListBox();
        }

        /// <summary>
        /// Triggered when the add button is pressed.  Takes the parameters defined in the menu and parameter entry controls and
        /// adds or updates the corresponding entry in the Data Object.
        /// </summary>
        /// <param name="sender">The <see cref="System.Object"/> instance containing the event data.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void AddButtonClick(object sender, EventArgs e)
        {
            // If a modifiable copy cannot be obtained, the click does nothing.
            var flpdo = GetParameterListToModify();
            if (flpdo != null)
            {
                // if the parameter already exists simply select it.  We will be sorting the list, so the entry may not
                // be at the end of the list, we will need to search for it by the contents
                for (int i = 0; i < flpdo.ParametersList.Count; i++)
                {
                    var param = flpdo.ParametersList[i];
                    // The decimal spinner values are cast straight to ushort, so they are expected
                    // to stay within ushort range.
                    if (param.Menu == (ushort)_menuNumUpDown.Value && param.Parameter == (ushort)_parameterNumUpDown.Value)
                    {
                        _parametersListBox.ClearSelected();
                        _parametersListBox.SelectedIndex = i;
                        return;
                    }
                }

                // The size limit is enforced only through the Add button being disabled at
                // MaximumListLength entries, not checked here.
                flpdo.AddParameter(new FastAccessParameterDefinition((ushort)_menuNumUpDown.Value, (ushort)_parameterNumUpDown.Value));

                // we need to sort because the fast access correlates to the order of the parameters in the list.  Sorted ascending
                flpdo.Sort();
                
                // refresh the list box
                UpdateListBox();
            }
        }

        /// <summary>
        /// Updates the list box.
        /// </summary>
        private void UpdateListBox()
        {
            // BeginUpdate is paired with EndUpdate in finally, so an exception while filling the
            // list cannot leave drawing suspended.
            _parametersListBox.BeginUpdate();

            try
            {
                _parametersListBox.Items.Clear();

                // The list box is rebuilt from the stored list each time, so list box indices line
                // up with ParametersList indices.
                var flpdo = GetParameterListToRead();
                if (flpdo != null)
                {
                    foreach (var param in flpdo.ParametersList)
                    {
                        // the format is now Mxx.Pxxx
                        _parametersListBox.Items.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "M{0:D2}.P{1:D3}", param.Menu, param.Parameter));
                    }
                }
            }
            finally
            {
                _parametersListBox.EndUpdate();
            }

            // With 10 entries already listed, Add is disabled, which keeps the list from growing
            // past what fits.
            _addButton.Enabled = _parametersListBox.Items.Count < MaximumListLength;
            // Clearing Items drops the selection, so after a rebuild Remove is normally disabled
            // until the user selects again.
            _removeButton.Enabled = _parametersListBox.SelectedIndex != -1;
        }

        /// <summary>
        /// Gets the name of the parameter.
        /// </summary>
        /// <param name="menu">The menu number.</param>
        /// <param name="parameter">The parameter number.</param>
        /// <returns>The name of the parameter.</returns>
        private static string GetParameterName(ushort menu, ushort parameter)
        {
            // The menu argument is not used; the result is only the zero-padded parameter number,
            // for example 7 gives "007".
            return parameter.ToString("D3", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets the name of the menu.
        /// </summary>
        /// <param name="menu">The menu number.</param>
        /// <returns>The menu name.</returns>
        private static string GetMenuName(ushort menu)
        {
            // Zero-padded to two digits, for example 5 gives "05".
            return menu.ToString("D2", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Triggered when the selection changes in the parameters list box.
        /// </summary>
        /// <param name="sender">The <see cref="System.Object"/> instance containing the event data.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ParametersListBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // With multi-select, SelectedIndex is the first selected item, so the entry fields
            // show the first selection.
            _removeButton.Enabled = _parametersListBox.SelectedIndex != -1;

            var flpdo = GetParameterListToRead();
            if (flpdo != null && _parametersListBox.SelectedIndex != -1)
            {
                // Setting Value on the spinners can throw if the stored number is outside their
                // Minimum and Maximum.
                _menuNumUpDown.Value = flpdo.ParametersList[_parametersListBox.SelectedIndex].Menu;
                _parameterNumUpDown.Value = flpdo.ParametersList[_parametersListBox.SelectedIndex].Parameter;
            }
            else
            {
                // reset everything if our selection is invalid
                _menuNumUpDown.Value = 1;
                // After clearing the selection, the fields go back to M1.P1, not to the last
                // values.
                _parameterNumUpDown.Value = 1;
            }            
        }

        /// <summary>
        /// Triggered when the remove button is clicked.
        /// </summary>
        /// <param name="sender">The <see cref="System.Object"/> instance containing the event data.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void RemoveButtonClick(object sender, EventArgs e)
        {
            // With nothing selected the click does nothing.
            if (_parametersListBox.SelectedIndices.Count > 0)
            {
                var flpdo = GetParameterListToModify();
                if (flpdo != null)
                {
                    // The selected entries are gathered first because removing one by one would
                    // shift the remaining indices.
                    IFastAccessParameterDefinition[] deletedItems = new FastAccessParameterDefinition[_parametersListBox.SelectedIndices.Count];
                    int i = 0;

                    foreach (int index in _parametersListBox.SelectedIndices)
                    {
                        // Indices are valid because the list box mirrors ParametersList in the
                        // same order.
                        deletedItems[i++] = flpdo.ParametersList[index];
                    }

                    // the list must not be modified while it is being iterated over
                    foreach (var deletedItem in deletedItems)
                    {
                        // Removal is by value, and equal pairs can't both exist because Add
                        // refuses duplicates.
                        flpdo.RemoveParameter(deletedItem);
                    }
                    
                    // Removing items keeps the remaining order, so this sort keeps the list in the
                    // required ascending order.
                    flpdo.Sort();
                    UpdateListBox();
                }
            }
        }

        /// <summary>
        /// Refreshes the list box when the numerical display option changes.
        /// </summary>
        /// <param name="sender">The <see cref="System.Object"/> instance containing the event data.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void NumericalRadioButtonCheckedChanged(object sender, EventArgs e)
        {
            // Refreshes the list box; no radio buttons are created in InitializeComponent.
            UpdateListBox();
        }

        /// <summary>
        /// Refreshes the list box when the names display option changes.
        /// </summary>
        /// <param name="sender">The <see cref="System.Object"/> instance containing the event data.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void NamesRadioButtonCheckedChanged(object sender, EventArgs e)
        {
            UpdateListBox();
        }

        /// <summary>
        /// Handles the Load event of the FastAccessParameterListEditor control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void FastAccessParameterListEditorLoad(object sender, EventArgs e)
        {
            //Sets control to fill the container.
            Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Two editors are equal when they show the same object in the same project, whatever
            // the state of their controls.
            var flple = obj as FastAccessParameterListEditor;
            return flple != null && _projectHandle == flple._projectHandle && _objectGuid == flple._objectGuid;
        }

        /// <summary>
        /// Gets a hash code that is generated from the properties of this instance.
        /// </summary>
        /// <returns>
        /// The hash code of this instance.
        /// </returns>
        public override int GetHashCode()
        {
            // Uses the same fields as Equals, so equal editors always get the same hash code.
            return _projectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
        }
        #endregion

        #region IPrintable Methods

        /// <summary>
        /// Creates a print painter for printing the specified range of content, or the complete contents when <code>nPosition == -1 &amp;&amp; nLength == 0</code>.
        /// </summary>
        /// <param name="nPosition">The start position of the printing range, -1 means beginning of content.</param>
        /// <param name="nLength">The number of characters to be printed, 0 means complete document content.</param>
        /// <returns>
        /// The print painter representing the specified content.
        /// </returns>
        /// <seealso cref="_3S.ElreVia.Core.Printing.IPrintable.CreatePrintPainter" />
        public IPrintPainter CreatePrintPainter(long nPosition, int nLength)
        {            
            // The whole list is always printed; position and length are ignored. The painter can
            // receive null if the object cannot be read.
            return new FastAccessParamPrintPainter(GetParameterListToRead());
        }
        #endregion
    }
}
