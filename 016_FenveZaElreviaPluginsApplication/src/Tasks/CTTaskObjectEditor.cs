/*
 * Provides a WinForms editor control for one CT task object. SetObject records the project handle
 * and object GUID and reads the task definition's interval limits. ShowTask then fills the
 * description, interval, watchdog, event and POU controls from the read copy of the task, and
 * brings the stored definition into line with the device's supported tasks. Every user edit asks
 * GetObjectToModify for a writable meta object, which replaces the read copy cached in
 * _metaObject; Save commits that copy and clears the cache. POU list actions change the task's POU
 * collection and then call ShowTask so the bound grid is rebuilt. Host login and logout events
 * switch the whole control's Enabled state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands.AddObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Properties;
using FenveZa.ElreVia.Plugins.Common;
using FenveZa.ElreVia.Plugins.Common;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Utils;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Printing;
// using _3S.ElreVia.Core.Projects; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.TaskConfig;
using _3S.ElreVia.POUObject;
using FenveZa.ElreVia.Plugins.Common.Annotations;
using FenveZa.MachineControlStudio.Common.Guids;
using _3S.ElreVia.Core.LanguageModel;
using ContentAlignment = System.Drawing.ContentAlignment;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Tasks
{
    /// <summary>
    /// Editor view, editor and printable for a CT task object. Read and modify access both go
    /// through one cached meta object, and the grid shows a snapshot of the task's POUs. The type
    /// is identified by the GUID in its attribute.
    /// </summary>
    [TypeGuid("{CA71EAF7-46B0-41AC-B945-0CA549B8194C}")]
    public class CTTaskObjectEditor : UserControl, IEditor, IEditorView, IView, IPrintable
    {
        #region Fields

        /// <summary>
        /// Binds the grid to the TaskPouListCopy property by name. Renaming that property would
        /// break the binding without any compile error.
        /// </summary>
        private BindingSource _pouListBindingSource;
        /// <summary>
        /// Upper bound for interval and watchdog times. It is parsed only for class1 and class2
        /// tasks and stays null otherwise, so the maximum check is skipped.
        /// </summary>
        private IecTimeInterval _maximumTaskInterval;
        /// <summary>
        /// Snapshot of the task's POUs that the grid displays. ShowTask clears and refills it, and
        /// edits to the task's real POU list do not appear here until then.
        /// </summary>
        private List<IPouObject> _taskPouListCopy = new List<IPouObject>();
        /// <summary>
        /// Cached meta object shared by the read and modify paths. It may be the read copy or the
        /// writable copy, and null forces the next GetObjectToRead to fetch it again.
        /// </summary>
        private IMetaObject _metaObject;
        /// <summary>
        /// Lower bound for interval and watchdog times. Like the maximum, it is set only for class1
        /// and class2 tasks.
        /// </summary>
        private IecTimeInterval _minimumTaskInterval;
        /// <summary>
        /// Together with _projectHandle, this identifies the edited object. Equals and GetHashCode
        /// are based on these two values.
        /// </summary>
        private Guid _objectGuid;
        private int _projectHandle;
        /// <summary>
        /// Definition captured in SetObject. It supplies the task kind, the POU limit and the list
        /// of allowed position intervals.
        /// </summary>
        private ICTTaskDefinition _taskDefinition;
        /// <summary>
        /// Step that interval times must be a multiple of, except for class2 tasks. It also decides
        /// whether the watchdog offers microseconds.
        /// </summary>
        private IecTimeInterval _taskTimeResolution;

        /// <summary>
        /// The default height of the POU datagridview when 6 rows are displayed
        /// </summary>
        private int _defaultPOUdgvHeight;

        /// <summary>
        /// The default height of the POU groupbox when 6 rows are displayed
        /// </summary>
        private int _defaultPOUgboxHeight;

        /// <summary>
        /// The maximum number of rows to be displayed in the POU dgv
        /// Any extra rows are added by expanding the height of the dgv and groupbox
        /// </summary>
        private int _maxDgvRows;

        /// <summary>
        /// Fixed margin between the dgv and the containing POU groupbox.
        /// As dgv rows are added or removed the size of the groupbox changes,
        /// but the distance between the two stays the same.
        /// </summary>
        private int _fixedDgvToGboxMargin;

        /// <summary>
        /// Comments containing this text, in any letter case, make their grid cell read-only. When
        /// a user types it, the text is stripped out of the cell.
        /// </summary>
        private const string AutocodeKeyword = "autocode:";
        /// <summary>
        /// Must match the Name of the designer column, because cells are looked up by this string.
        /// </summary>
        private const string DgvPouNameCol = "PouNameColumn";
        private const string DgvCommentCol = "PouCommentColumn";

        /// <summary>
        /// Container owning both error providers. Dispose releases it.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Shows errors for the interval text box and also for the sensitivity box.
        /// ShowTextBoxEntryError sends only the watchdog time box to the other provider.
        /// </summary>
        private ErrorProvider errorProvider_interval;
        private FlowLayoutPanel flowLayoutPanel1;
        private Label _taskDescriptionLabel;
        private Panel _intervalPanel;
        /// <summary>
        /// Its items are rebuilt by SetupIntervalControls: always "ms", plus "µs" for class2 tasks.
        /// </summary>
        private ComboBox _intervalUnitsComboBox;
        private Label _intervalLabel;
        private TextBox _taskIntervalTextBox;
        private Button _addPouButton;
        private Button _removePouButton;
        private Button _changePouButton;
        private Button _movePouUpButton;
        private Button _movePouDownButton;
        private GroupBox groupBox1;
        private DataGridView _pouDataGridView;
        private Button _openPouButton;
        private Panel _taskDescriptionPanel;
        private PictureBox pictureBox1;
        private DataGridViewTextBoxColumn PouNameColumn;
        private DataGridViewTextBoxColumn PouCommentColumn;
        private GroupBox _watchdogGroupBox;
        /// <summary>
        /// Enabled only while the watchdog is on, which also disables the time and sensitivity
        /// boxes inside it.
        /// </summary>
        private Panel _watchdogControlsPanel;
        private Label label1;
        private TextBox _watchdogTimeTextBox;
        private ComboBox _watchdogTimeUnitsComboBox;
        private Label label2;
        private CheckBox _enableWatchdogCheckBox;
        private TextBox _watchdogSensitivityTextBox;
        private GroupBox _eventGroupBox;
        private Button btnEvent;
        /// <summary>
        /// Display only: it is disabled in the designer and filled by the Get Events button.
        /// </summary>
        private TextBox txtEventName;
        private ErrorProvider errorProvider_watchdog;
        /// <summary>
        /// Shown by CheckSyncLinkStatus when a synchronous link locks the class2 interval.
        /// </summary>
        private Label _labelIntervallockedToSyncLink;

        #endregion

        #region Constructors

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public CTTaskObjectEditor()
        {
            // Must run first, because the size calculations below read the designer's grid and
            // group box heights.
            InitializeComponent();
            _defaultPOUdgvHeight = _pouDataGridView.Height;
            _defaultPOUgboxHeight = groupBox1.Height;
            // Half the height difference between the group box and the grid. With the designer
            // sizes this is (206 - 174) / 2 = 16 pixels.
            _fixedDgvToGboxMargin = (_defaultPOUgboxHeight - _defaultPOUdgvHeight) / 2;

            // Work out how many rows should be displayed before needing to re-size dgv
            int rowsBeforDgvInc = System.Convert.ToInt32(Math.Truncate((double)(_defaultPOUdgvHeight / (double)_pouDataGridView.RowTemplate.Height))-1);
            // Rows that fit in the default grid, minus one. For example, with 22-pixel rows: 174 /
            // 22 = 7.9, truncated to 7, minus 1 gives 6. A non-positive result falls back to 6.
            _maxDgvRows = rowsBeforDgvInc > 0 ? rowsBeforDgvInc : 6;  // arbitrary default of 6

            // Columns come from the designer with DataPropertyName Name and Comment, so automatic
            // columns would duplicate them.
            _pouDataGridView.AutoGenerateColumns = false;
            // Data source is this control and the data member is the TaskPouListCopy property.
            // AllowNew is false so the grid cannot create POU objects itself.
            _pouListBindingSource = new BindingSource(this, "TaskPouListCopy")
            {
                AllowNew = false,
                Sort = ""
            };
            _pouDataGridView.DataSource = _pouListBindingSource;
            // Row edits reach the task through this handler and through the grid's
            // CellValueChanged handler.
            _pouListBindingSource.CurrentItemChanged += PouListBindingSourceCurrentItemChanged;
            _pouListBindingSource.ListChanged += PouListBindingSourceListChanged;
            _pouDataGridView.RowsAdded += _pouDataGridView_RowsAdded;
            // Adding and removing rows resizes the grid and refreshes which comment cells are
            // read-only.
            _pouDataGridView.RowsRemoved += _pouDataGridView_RowsRemoved;
            _pouDataGridView.CellValueChanged += PouDataGridViewOnCellValueChanged;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Editor title.
        /// </summary>
        public string Caption
        {
            get
            {
                // Falls back to "Task" when the object no longer exists in the project.
                var oObject = GetObjectToRead();
                return oObject == null ? "Task" : oObject.Name;
            }
        }

        /// <summary>
        /// Reference to the control itself.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Determines the default docking position of the editor.
        /// </summary>
        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Document; }
        }

        /// <summary>
        /// Editor description.
        /// </summary>
        public string Description
        {
            get { return Strings.CTTaskObjectEditor_Description; }
        }

        /// <summary>
        /// Reference to an object that implements the editor.
        /// </summary>
        public IEditor Editor
        {
            get { return this; }
        }

        /// <summary>
        /// Editor's icon.
        /// </summary>
        public Icon LargeIcon
        {
            // Both icons come from the standard task object factory, so every CT task editor shows
            // the same icons.
            get { return NgaTaskObjectFactory.StandardTaskObjectFactory.LargeIcon; }
        }

        /// <summary>
        /// GUID of the object being edited.
        /// </summary>
        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        /// <summary>
        /// Sub-panes of the editor.
        /// </summary>
        public Control[] Panes
        {
            // This editor has no sub-panes.
            get { return null; }
        }

        /// <summary>
        /// Determines the permitted docking positions.
        /// </summary>
        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Document; }
        }

        /// <summary>
        /// Handle of the project in which the object is contained.
        /// </summary>
        public int ProjectHandle
        {
            get { return _projectHandle; }
        }

        /// <summary>
        /// Editor's icon.
        /// </summary>
        public Icon SmallIcon
        {
            get { return NgaTaskObjectFactory.StandardTaskObjectFactory.SmallIcon; }
        }

        /// <summary>
        /// TaskConfig POU list.
        /// </summary>
        public IList<IPouObject> TaskPouListCopy
        {
            get { return _taskPouListCopy; }
        }

        /// <summary>
        /// Gets the input assistant category.
        /// </summary>
        private static IInputAssistantCategory[] PouInputAssistantCategory
        {
            get
            {
                var categories = new IInputAssistantCategory[1];
                // Builds a fresh category on each access. It offers only Program POUs and filters
                // each candidate through OnInputHelpCallback.
                IPOUsInputAssistantCategory cat = ComponentManager.Singleton.CreateInstance<IPOUsInputAssistantCategory>(InputAssistantCategoryGuids.Elrevia.POUsInputAssistantCategory);
                cat.Name = Resources.ProgramsInputCategory;
                cat.POUTypes = new[] { Operator.Program };
                cat.SetFlag(CategoryFlags.ProvideUndeclaredGoto, false);
                cat.CallbackSignature = OnInputHelpCallback;
                categories[0] = cat;
                return categories;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Two editor instances are equal when they edit the same object in the same project.
        /// OnActiveViewChanged relies on this to recognise itself as the active view.
        /// </summary>
        public override bool Equals(object obj)
        {
            var editor = obj as CTTaskObjectEditor;
            return editor != null && (_projectHandle == editor._projectHandle && _objectGuid == editor._objectGuid);
        }

        public override int GetHashCode()
        {
            // XOR of the two identity hashes, which keeps equal editors at equal hash codes.
            return _projectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
        }

        /// <summary>
        /// Returns a reference to the object being edited.
        /// </summary>
        /// <returns>MetaObject to modify (with lock).</returns>
        public IMetaObject GetObjectToModify()
        {
            // Reuses the cached object when it is already writable. Otherwise it asks the object
            // manager for a writable copy and replaces the cache with it. Any exception leaves the
            // cache null and returns null, and callers take null to mean the task is read-only.
            try
            {
                // Verify metaObject
                if (_metaObject != null && _metaObject.IsToModify)
                    return _metaObject;
                _metaObject = SystemInstances.ObjectMgr.GetObjectToModify(_projectHandle, _objectGuid);
            }
            catch
            {
                _metaObject = null;
            }

            return _metaObject;
        }

        /// <summary>
        /// Returns a reference to the object being edited.
        /// </summary>
        /// <returns>MetaObject to read.</returns>
        public IMetaObject GetObjectToRead()
        {
            // Loads only when nothing is cached. After GetObjectToModify the cache holds the
            // writable copy, so reads then see pending, unsaved edits.
            if (_metaObject == null)
            {
                if (SystemInstances.ObjectMgr.ExistsObject(_projectHandle, _objectGuid))
                {
                    _metaObject = SystemInstances.ObjectMgr.GetObjectToRead(_projectHandle, _objectGuid);
                }
                else
                {
                    _metaObject = null;
                }
            }
            return _metaObject;
        }

        /// <summary>
        /// Reloads the displayed content.
        /// </summary>
        public void Reload()
        {
            // Reset meta object
            _metaObject = null;

            // Show task
            ShowTask();
        }

        /// <summary>
        /// Saves the object. Called by the framework when modifying objects.
        /// </summary>
        /// <param name="bCommit">if <b>true</b> the modifications are commited to the project, 
        /// otherwise this parameter is ignored.</param>
        public void Save(bool bCommit)
        {
            // Only a writable copy is written back. Clearing the cache afterwards makes the next
            // read fetch the stored object.
            if (_metaObject != null && _metaObject.IsToModify)
            {
                SystemInstances.ObjectMgr.SetObject(_metaObject, bCommit, this);
                _metaObject = null;
            }
        }

        /// <summary>
        /// Sets the object to edit. 
        /// Called by the framework to set the object to be edited and initialize necessary fields.
        /// </summary>
        /// <param name="nProjectHandle">Project handle of the object.</param>
        /// <param name="objectGuid">GUID of the object.</param>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // Clearing the cache first stops a meta object from a previous object being reused for
            // the new GUID.
            _metaObject = null;
            _projectHandle = nProjectHandle;
            _objectGuid = objectGuid;

            var taskObject = GetTaskObjectToRead();
            _taskDefinition = taskObject.CTTaskDefinition;

            // Only class1 and class2 tasks carry interval limits. Each limit string must parse as
            // an IEC time, otherwise ArgumentException aborts SetObject.
            if(_taskDefinition.CTKindOfTask == CTKindOfTask.class1 || _taskDefinition.CTKindOfTask == CTKindOfTask.class2)
            {
                if (!IecTimeInterval.TryParse(_taskDefinition.IntervalDefinition.Resolution, out _taskTimeResolution))
                    throw new ArgumentException(Strings.CTTaskObjectEditor_InvalidResolution);
                if (!IecTimeInterval.TryParse(_taskDefinition.IntervalDefinition.Minimum, out _minimumTaskInterval))
                    throw new ArgumentException(Strings.CTTaskObjectEditor_SetObject_InvalidMinimum);
                if (!IecTimeInterval.TryParse(_taskDefinition.IntervalDefinition.Maximum, out _maximumTaskInterval))
                    throw new ArgumentException(Strings.CTTaskObjectEditor_SetObject_InvalidMaximum);
            }

            // Disables the editor if its application is already logged in online.
            UpdateEnabledState(taskObject);
        }

        #endregion

        #region IEditor Methods

        /// <summary>
        /// Compares the positions of two marked areas in the document (editor), and returns their order in the document.
        /// </summary>
        /// <param name="nPosition1">The position of the first area to compare.</param>
        /// <param name="nPosition2">The position of the second area to compare.</param>
        /// <returns>0 if the areas overlap; -1 if area 1 is before area 2 in the document; 1 if area 1 is after area 2 in the document 
        /// (see also StandardEditorPosition).</returns>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            // Locations in the tasks editor are always 0.
            return 0;
        }

        /// <summary>
        /// Gets the current marked area. The position of the selected area and its length are returned, or -1 if the caret is not 
        /// currently in a marked area.
        /// </summary>
        /// <param name="nPosition">The position (line/column combined).</param>
        /// <param name="nLength">The length of the area.</param>
        public void GetSelection(out long nPosition, out int nLength)
        {
            // Position -1 tells the caller there is no marked area, since this editor has no text
            // positions.
            nPosition = -1;
            nLength = 0;
        }

        /// <summary>
        /// Distinguishes marked areas with a specified tag in the document.
        /// </summary>
        /// <param name="nPosition">The position of the first area to mark.</param>
        /// <param name="nLength">The length of the area to mark.</param>
        /// <param name="tag">An object used to specify the tag for the mark</param>
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        /// <summary>
        /// Selects a marked area and positions the caret at the end of the marked area.
        /// </summary>
        /// <remarks>The document to which the area with the specified position belongs is assumed to be open and active.</remarks>
        /// <param name="nPosition">The position of the first area.</param>
        /// <param name="nLength">The length of the first area.</param>
        public void Select(long nPosition, int nLength)
        {
            
        }

        /// <summary>
        /// Removes all marked areas with a specified tag from the document.
        /// </summary>
        /// <param name="tag">An object used to specify the tag for the mark</param>
        public void UnmarkAll(object tag)
        {
        }

        /// <summary>
        /// Defines whether a standard command is supported for the editor of this component.
        /// </summary>
        /// <param name="commandGuid">The GUID of the standard command.</param>
        /// <returns>True if the command is supported; otherwise, false.</returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // No standard commands are handled, so ExecuteStandardCommand is never expected to
            // act.
            return false;
        }

        /// <summary>
        /// Execute the specified standard command for the editor.
        /// </summary>
        /// <param name="commandGuid">The GUID of the standard command.</param>
        /// The command guid is not yet supported.
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            
        }

        /// <summary>
        /// Creates a new IPrintPainter object which can be used to print the content of the editor.
        /// </summary>
        /// <param name="nPosition">The position (line/column combined).</param>
        /// <param name="nLength">The length of the area that will be considered for the IPrintPainter.</param>
        /// <returns>A new IPrintPainter object with the same document as the editor.</returns>
        public IPrintPainter CreatePrintPainter(long nPosition, int nLength)
        {
            // Prints the current read copy. The requested position and length play no part.
            return new CTTaskPrintPainter(GetTaskObjectToRead());
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Finds the device above the task and looks up the supported task with the same
        /// InternalName. It returns that task's description with the interval minimum and maximum
        /// filled in as placeholders {0} and {1}. It returns null when there is no device or no
        /// match.
        /// </summary>
        private static string GetTaskDescriptionFromDevice(ICTTaskObject taskObject)
        {
            var deviceObject = taskObject.FindObjectAbove<IDeviceObject>();
            if (deviceObject == null)
                return null;

            var internalName = taskObject.CTTaskDefinition.InternalName;
            var deviceTasks = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().SupportedTasks(deviceObject);

            foreach (ICTTaskDefinition ctTaskDefinition in deviceTasks)
            {
                if (ctTaskDefinition.InternalName == internalName)
                {
                    try
                    {
                        // For example, a description "Runs every {0} to {1}" with minimum "t#1ms"
                        // and maximum "t#100ms" becomes "Runs every t#1ms to t#100ms".
                        return string.Format(CultureInfo.CurrentCulture,
                            ctTaskDefinition.Description, ctTaskDefinition.IntervalDefinition.Minimum,
                            ctTaskDefinition.IntervalDefinition.Maximum);
                    }
                    catch (Exception)
                    {
                        // A description that breaks the format rules is shown unformatted rather
                        // than failing.
                        return ctTaskDefinition.Description;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Compares the stored task definition with each supported device task of the same kind.
        /// Where they differ, it copies description, interval definition and position list into a
        /// writable copy. It then re-parses the limits from the device's definition, so the editor
        /// validates against the device rather than the stored copy.
        /// </summary>
        private void GetTaskDefinition(ICTTaskObject taskObject)
        {
            var deviceObject = taskObject.FindObjectAbove<IDeviceObject>();
            var ctObject = GetTaskObjectToRead();
            if (deviceObject != null && ctObject != null)
            {
                var ctDeviceInterpreter = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>();
                var deviceTasks = ctDeviceInterpreter.SupportedTasks(deviceObject);

                foreach (ICTTaskDefinition ctTaskDefinition in deviceTasks.Cast<ICTTaskDefinition>())
                {
                    if (ctTaskDefinition.CTKindOfTask == taskObject.CTTaskDefinition.CTKindOfTask)
                    {
                        // Writes happen only on a real difference, so opening an up-to-date task
                        // does not take a writable copy.
                        if (TaskDefinitionModificationRequired(ctObject.CTTaskDefinition, ctTaskDefinition))
                        {
                            ctObject = GetTaskObjectToModify();
                            ctObject.CTTaskDefinition.Description = ctTaskDefinition.Description;
                            ctObject.CTTaskDefinition.IntervalDefinition = ctTaskDefinition.IntervalDefinition;
                            ctObject.CTTaskDefinition.PositionIntervalList = ctTaskDefinition.PositionIntervalList;
                        }
                        // The kind is taken from _taskDefinition, which SetObject set. If several
                        // supported tasks share the kind, the limits of the last one processed
                        // remain.
                        if (_taskDefinition.CTKindOfTask == CTKindOfTask.class1 || _taskDefinition.CTKindOfTask == CTKindOfTask.class2)
                        {
                            if (!IecTimeInterval.TryParse(ctTaskDefinition.IntervalDefinition.Resolution, out _taskTimeResolution))
                                throw new ArgumentException(Strings.CTTaskObjectEditor_InvalidResolution);
                            if (!IecTimeInterval.TryParse(ctTaskDefinition.IntervalDefinition.Minimum, out _minimumTaskInterval))
                                throw new ArgumentException(Strings.CTTaskObjectEditor_SetObject_InvalidMinimum);
                            if (!IecTimeInterval.TryParse(ctTaskDefinition.IntervalDefinition.Maximum, out _maximumTaskInterval))
                                throw new ArgumentException(Strings.CTTaskObjectEditor_SetObject_InvalidMaximum);
                        }
                    }
                }
            }
            // Commits whatever writable copy is cached, including one taken earlier by another
            // edit, because the cache is shared.
            if (_metaObject != null && _metaObject.IsToModify)
            {
                SystemInstances.ObjectMgr.SetObject(_metaObject, true, this);
            }
        }

        /// <summary>
        /// Reads a time in one of two forms. A plain integer is combined with the unit combo box.
        /// Anything else must be a complete IEC literal. The out flag tells the caller which form
        /// was used, and the method returns null when neither parses.
        /// </summary>
        private static IecTimeInterval GetTextboxContentAsIecTime(TextBox textBox, ComboBox unitsComboBox, out bool usingUnitsCombo)
        {
            if (textBox == null)
                throw new ArgumentNullException("textBox");

            int intValue;
            IecTimeInterval time;
            // Integer parsing uses the current culture, so group separators are accepted as that
            // culture defines them.
            if (unitsComboBox != null && int.TryParse(textBox.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out intValue))
            {
                usingUnitsCombo = true;
                if (unitsComboBox.SelectedIndex == -1)
                {
                    if (unitsComboBox.Items.Count == 0)
                        throw new InvalidOperationException(Strings.CTTaskObjectEditor_NoUnits);
                    // Choosing the first unit sets SelectedIndex, which raises
                    // SelectedIndexChanged and runs the Verify handler once more.
                    unitsComboBox.SelectedIndex = 0;
                }

                // We have a number and units assume TextBox and ComboBox combination
                if (IecTimeInterval.TryParse(string.Format(CultureInfo.InvariantCulture, "t#{0}{1}", intValue, unitsComboBox.SelectedItem), out time))
                {
                    return time;
                }
            }
            else
            {
                // No units
                usingUnitsCombo = false;
                // Here the text must itself be an IEC literal such as "t#200ms", because no unit
                // is appended.
                if (IecTimeInterval.TryParse(textBox.Text, out time))
                {
                    return time;
                }
            }
            return null;
        }

        private static bool OnInputHelpCallback(IPreCompileContext pcc, ISignature signature, ISignature signParent, ISignature signCurrent)
        {
            // Hides POUs carrying the hide-from-task-configuration attribute from the input
            // assistant.
            return !signature.HasAttribute(CompileAttributes.ATTRIBUTE_HIDE_FROM_TASK_CONFIGURATION);
        }

        private void AddPouButtonClick(object sender, EventArgs e)
        {
            // The index is -1 when the user cancels. ShowTask rebuilds the grid before the new row
            // is selected.
            int index = AddPouToTask();
            ShowTask();
            SelectPouInList(index);
        }

        /// <summary>
        /// Adds a POU by name, asking the user when no name is given, and returns the index at
        /// which it was placed, or -1 on cancel. An index in the range 0 to Count inserts there,
        /// and anything else appends. For example, with 3 POUs, index 3 inserts at the end and
        /// returns 3.
        /// </summary>
        private int AddPouToTask(string usePouName = null, int index = -1)
        {
            string pouName = string.IsNullOrEmpty(usePouName) ? GetPouNameFromUser() : usePouName;
            if (string.IsNullOrEmpty(pouName))
                return -1;

            ICTTaskObject taskObject = GetTaskObjectToModify();

            if (taskObject == null)
            {
	            var taskName = GetTaskObjectToRead()?.Name ?? usePouName;
                // Names the task in the exception. If the task cannot be read either, the POU name
                // stands in.
                throw new ObjectReadOnlyException(_projectHandle, _objectGuid, taskName);
            }

	        IPouObject taskPou = taskObject.CreatePOU(pouName);
            // Marks the POU's DUP link as always on. RemovePouFromTask turns it off again when the
            // last use goes away.
            DeviceHelper.SetDUPLinkAlways(taskObject, pouName, true);

            if (index >= 0 && index <= taskObject.POUs.Count)
            {
                taskObject.POUs.Insert(index, taskPou);
                return index;
            }
	        // Add returns the position of the appended entry, which the caller selects.
	        return taskObject.POUs.Add(taskPou);
        }

        /// <summary>
        /// Replaces the selected POU by removing it and adding the new name at the same index, so
        /// its position is kept. The user is asked before anything is removed, so a cancel leaves
        /// the task unchanged.
        /// </summary>
        private void ChangePouButtonClick(object sender, EventArgs e)
        {
            string pouName;
            string pouComment;
            GetSelectedPouNameAndComment(out pouName, out pouComment);
            if (string.IsNullOrEmpty(pouName))
                return;

            var changePouName = GetPouNameFromUser();
            if (string.IsNullOrEmpty(changePouName))
                return;

            int index = RemovePouFromTask(pouName, pouComment);
            // If no matching entry was removed, the returned index equals the POU count, and
            // AddPouToTask appends at the end.
            AddPouToTask(changePouName, index);
            ShowTask();
            SelectPouInList(index);
        }

        /// <summary>
        /// Asks the parent task configuration object's checker whether the trimmed sensitivity text
        /// is valid. A disabled box, including one disabled through its panel, has its error
        /// cleared. Any exception also clears the error instead of showing one.
        /// </summary>
        private void CheckWatchdogSensitivity()
        {
            if (!_watchdogSensitivityTextBox.Enabled)
            {
                ShowTextBoxEntryError(_watchdogSensitivityTextBox, null);
                return;
            }

            try
            {
                var ctObject = GetTaskObjectToRead();
                if (ctObject == null)
                    throw new InvalidOperationException("Can't find task object");

                // The checker belongs to the task's parent object, reached through
                // ParentObjectGuid.
                var qualifiedParentComponentGuid = SystemInstances.ObjectMgr.GetObjectToRead(_projectHandle, ctObject.MetaObject.ParentObjectGuid);
                var taskConfigObject = (ITaskConfigObject)qualifiedParentComponentGuid.Object;

                if (!taskConfigObject.Checker.CheckSensitivity(_watchdogSensitivityTextBox.Text.Trim()))
                {
                    ShowTextBoxEntryError(_watchdogSensitivityTextBox, Strings.CTTaskObjectEditor_CheckWatchdogSensitivity_IntRequired);
                }
                else
                {
                    ShowTextBoxEntryError(_watchdogSensitivityTextBox, null);
                }
            }
            catch
            {
                ShowTextBoxEntryError(_watchdogSensitivityTextBox, null);
            }
        }

        /// <summary>
        /// Writes the checkbox state into the task's watchdog and re-runs SetupWatchdogControls.
        /// </summary>
        private void EnableWatchdogCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            var ctTaskObject = GetTaskObjectToRead();

            // Returns early when there is no watchdog or when the box already matches the object.
            // This is the case when SetupWatchdogControls sets Checked itself, so no writable copy
            // is taken then.
            if (ctTaskObject.Watchdog == null || ctTaskObject.Watchdog.Enabled == _enableWatchdogCheckBox.Checked)
                return;
            var ctTaskObjectMod = GetTaskObjectToModify();

            if (ctTaskObjectMod == null)
            {
                // A read-only task puts the checkbox back. The CheckedChanged that raises finds
                // the states equal and returns at once.
                _enableWatchdogCheckBox.Checked = ctTaskObject.Watchdog.Enabled;
                SetupWatchdogControls(ctTaskObject);
            }
            else
            {
                ctTaskObjectMod.Watchdog.Enabled = _enableWatchdogCheckBox.Checked;
                SetupWatchdogControls(ctTaskObjectMod);
            }

            // A disabled watchdog should show no leftover time error.
            if (!_enableWatchdogCheckBox.Checked)
                ShowTextBoxEntryError(_watchdogTimeTextBox, null);
        }

        /// <summary>
        /// Finds the first POU in the read copy with this name and comment, with null and empty
        /// comments counted as equal. It returns the POU and its index, or null with index -1. It
        /// throws when the task cannot be read.
        /// </summary>
        private IPouObject FindPouInTaskPouList(string pouName, string pouComment, out int pouIndex)
        {
            pouIndex = -1;
            var ctObject = GetTaskObjectToRead();
            if (ctObject == null)
                throw new InvalidOperationException("Can't find task object");

            for (int i = 0; i < ctObject.POUs.Count; i++)
            {
                IPouObject pouObject = ctObject.POUs[i];
                if (pouObject.Name == pouName
                    && ((string.IsNullOrEmpty(pouComment) && string.IsNullOrEmpty(pouObject.Comment))
                        || pouObject.Comment == pouComment))
                {
                    pouIndex = i;
                    return pouObject;
                }
            }
            return null;
        }

        private string GetEventNameFromUser()
        {
            var service = ComponentManager.Singleton.CreateInstance<IInputAssistantService>(ObjectGuids.Elrevia.InputAssistantService);

            // Uses the same Programs-only category as POU selection, and the chosen name is shown
            // as the event name.
            return service.Invoke(PouInputAssistantCategory, null, null, null, null, null, _projectHandle,
                          _objectGuid, this);

        }

    private string GetPouNameFromUser()
        {
            var service = ComponentManager.Singleton.CreateInstance<IInputAssistantService>(ObjectGuids.Elrevia.InputAssistantService);

            // Returns null or empty when the user cancels, which callers treat as "do nothing".
            return service.Invoke(PouInputAssistantCategory, null, null, null, null, null, _projectHandle,
                          _objectGuid, this);
        }

        private string GetSelectedPouName()
        {
            if (_pouDataGridView.SelectedRows.Count > 0)
            {
                // MultiSelect is off, so the first selected row is the only one.
                var selectedRow = _pouDataGridView.SelectedRows[0];
                return selectedRow.Cells[DgvPouNameCol].Value.ToString();
            }
            return null;
        }

        private void GetSelectedPouNameAndComment([CanBeNull]out string name, out string comment)
        {
            name = null;
            comment = null;
            if (_pouDataGridView.SelectedRows.Count > 0)
            {
                var selectedRow = _pouDataGridView.SelectedRows[0];
                if (selectedRow != null)
                {
                    name = selectedRow.Cells[DgvPouNameCol].Value.ToString();
                    // A null comment becomes empty so it matches stored POUs through the
                    // null-equals-empty rule.
                    comment = selectedRow.Cells[DgvCommentCol].Value?.ToString() ?? string.Empty;
                }
            }
        }

        /// <summary>
        /// Returns null when the object is read-only or fetching it failed. Callers either throw
        /// ObjectReadOnlyException or put the UI back.
        /// </summary>
        private ICTTaskObject GetTaskObjectToModify()
        {
            // get modifiable edit object
            IMetaObject oMetaObject = GetObjectToModify();

            if (oMetaObject != null && oMetaObject.IsToModify)
            {
                return (ICTTaskObject)oMetaObject.Object;
            }

            return null;
        }

        private ICTTaskObject GetTaskObjectToRead()
        {
            IMetaObject oMetaObject = GetObjectToRead();

            if (oMetaObject != null)
            {
                return (ICTTaskObject)oMetaObject.Object;
            }

            return null;
        }

        private void IntervalUnitsComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            VerifyIntervalTime();
        }

        /// <summary>
        /// Resolves a global name to a meta object stub. It goes through the precompile context of
        /// the application above this task, with the name upper-cased in invariant culture for the
        /// lookup. It returns null at the first missing step or if the stub lookup throws.
        /// </summary>
        private IMetaObjectStub LocatePouOrGvlByGlobalName(string stName)
        {
            var metaObject = GetObjectToRead();
            if (metaObject == null)
                return null;
            var applicationObject = metaObject.Object.FindObjectAbove<IApplicationObject>();
            if (applicationObject == null)
                return null;
            var precompilecontext = SystemInstances.LanguageModelMgr.GetPrecompileContext(applicationObject.MetaObject.ObjectGuid);
            if (precompilecontext == null)
                return null;
            var precompilescope = precompilecontext.CreatePrecompileScope(Guid.Empty);
            if (precompilescope == null)
                return null;
            var signature = precompilescope.FindSignatureGlobal(stName.ToUpperInvariant());
            if (signature == null)
                return null;
            IMetaObjectStub metaobject;
            try
            {
                metaobject = SystemInstances.ObjectMgr.GetMetaObjectStub(_projectHandle, signature.ObjectGuid);
            }
            catch
            {
                return null;
            }
            return metaobject;
        }
        
        private void MovePouDownButtonClick(object sender, EventArgs e)
        {
            string pouName;
            string pouComment;
            GetSelectedPouNameAndComment(out pouName, out pouComment);
            if (string.IsNullOrEmpty(pouName))
                return;

            // A move of +1 is clamped at the bottom of the list.
            int newPosition = MovePouRelativePosition(pouName, pouComment, 1);
            ShowTask();
            SelectPouInList(newPosition);
        }

        /// <summary>
        /// Moves a POU by moveBy places, clamped to the list bounds, and returns its new index, or
        /// -1 when the POU is not found. The index is found in the read copy and then applied to
        /// the writable copy.
        /// </summary>
        private int MovePouRelativePosition(string pouName, string pouComment, int moveBy)
        {
            int removeIndex;
            IPouObject taskPou = FindPouInTaskPouList(pouName, pouComment, out removeIndex);
            if (taskPou == null) return -1;

            ICTTaskObject taskObject = GetTaskObjectToModify();

            if (taskObject == null)
            {
				var taskName = GetTaskObjectToRead()?.Name ?? pouName;
				throw new ObjectReadOnlyException(_projectHandle, _objectGuid, taskName);
            }

            // For example, with 4 POUs, moving index 3 down by 1 gives 4, which is at least 4, so
            // moveBy becomes 4 - 3 - 1 = 0 and the POU stays put. Moving index 0 up gives moveBy 0
            // as well.
            if (removeIndex + moveBy < 0)
            {
                moveBy = -removeIndex;
            }
            else if (removeIndex + moveBy >= taskObject.POUs.Count)
            {
                moveBy = (taskObject.POUs.Count - removeIndex) - 1;
            }
            // Remove comes before insert, so the target index refers to the list without the moved
            // POU.
            taskObject.POUs.RemoveAt(removeIndex);
            taskObject.POUs.Insert(removeIndex + moveBy, taskPou);
            return removeIndex + moveBy;
        }

        private void MovePouUpButtonClick(object sender, EventArgs e)
        {
            string pouName;
            string pouComment;
            GetSelectedPouNameAndComment(out pouName, out pouComment);
            if (string.IsNullOrEmpty(pouName))
                return;

            int newPosition = MovePouRelativePosition(pouName, pouComment, -1);
            ShowTask();
            SelectPouInList(newPosition);
        }

        private void CTTaskObjectEditorSizeChanged(object sender, EventArgs e)
        {
            UpdateControlSizes();
        }

        private void UpdateControlSizes()
        {
            // Stretches the description panel across the flow panel, less its own horizontal
            // margins.
            _taskDescriptionPanel.Width = flowLayoutPanel1.Width - _taskDescriptionPanel.Margin.Left - _taskDescriptionPanel.Margin.Right;

            using (var graphics = Graphics.FromHwnd(Handle))
            {
                var size = graphics.MeasureString(_taskDescriptionLabel.Text, _taskDescriptionLabel.Font, _taskDescriptionLabel.Width, StringFormat.GenericTypographic);
                // Height is 1.2 times the text height wrapped to the label width. For example, a
                // measured 40 pixels gives 48, and the panel's MinimumSize keeps it at least 54.
                _taskDescriptionPanel.Height = (int)(1.2d * size.Height);
            }

        }


        private void CTTaskObjectEditorVisibleChanged(object sender, EventArgs e)
        {
            // Button states may be out of date while hidden, so they are refreshed when the editor
            // is shown.
            if (Visible)
                UpdatePouActionButtonStates();
        }

        private void OpenPouButtonClick(object sender, EventArgs e)
        {
            string pouName = GetSelectedPouName();
            if (string.IsNullOrEmpty(pouName)) return;

            // The POU is looked up by its global name, so a name the precompile context cannot
            // resolve leaves the button without effect.
            var obj = LocatePouOrGvlByGlobalName(pouName);
            if (obj != null)
            {
                // Opens the object in the frame's default editor for its object and embedded
                // types.
                Guid viewFactory = SystemInstances.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(obj.ObjectType, obj.EmbeddedObjectTypes);
                SystemInstances.Engine.Frame.OpenEditorView(obj, viewFactory, null);
            }
        }

        private void PouDataGridViewSelectionChanged(object sender, EventArgs e)
        {
            UpdatePouActionButtonStates();
        }

        /// <summary>
        /// Writes a changed comment of the current grid item into the writable task at the matching
        /// index. The read-only case throws ObjectReadOnlyException.
        /// </summary>
        private void PouListBindingSourceCurrentItemChanged(object sender, EventArgs e)
        {
            var newOE = (IPouObject)_pouListBindingSource.Current;
            if (newOE == null)
                return;

            int index;
            // A null bound comment is passed as empty so the lookup's null-equals-empty match
            // applies.
            IPouObject oldOE = FindPouInTaskPouList(newOE.Name, newOE.Comment ?? string.Empty, out index);

            if (oldOE != null && oldOE.Comment != newOE.Comment)
            {
                ICTTaskObject mo = GetTaskObjectToModify();

                if (mo == null)
                {
					var taskName = GetTaskObjectToRead()?.Name ?? oldOE.Name;
					throw new ObjectReadOnlyException(_projectHandle, _objectGuid, taskName);
				}

	            mo.POUs[index].Comment = newOE.Comment;
            }
        }

        private void PouListBindingSourceListChanged(object sender, ListChangedEventArgs e)
        {
            UpdatePouActionButtonStates();
        }

        /// <summary>
        /// Collects POU objects that belong to the application above this task, plus global POUs
        /// with an empty parent GUID. It returns an empty array when there is no task or
        /// application, or when the project handle is invalid.
        /// </summary>
        private IPOUObject[] FindPous()
        {
            ICTTaskObject taskObject = GetTaskObjectToRead();

            var pouList = new List<IPOUObject>();
            if (taskObject == null)
                return new IPOUObject[0];

            try
            {
                IApplicationObject ao = taskObject.FindObjectAbove<IApplicationObject>();
                if (ao == null)
                    return pouList.ToArray();
                // find all objects first
                foreach (var lObj in ProjectHelper.FindAllObjects<IPOUObject>())
                {
                    if (lObj.MetaObject == null)
                        continue;

                    //add all applicationpous of the actual application
                    if (lObj.MetaObject.ParentObjectGuid == ao.MetaObject.ObjectGuid
                        // and add all global pous
                        || lObj.MetaObject.ParentObjectGuid == Guid.Empty)
                        pouList.Add(lObj);
                }
                return pouList.ToArray();
            }
            catch (InvalidProjectHandleException)
            {
                return pouList.ToArray();
            }
        }

        private void RemovePouButtonClick(object sender, EventArgs e)
        {
            string pouName;
            string pouComment;
            GetSelectedPouNameAndComment(out pouName, out pouComment);
            if (string.IsNullOrEmpty(pouName))
                return;

            // The grid is rebuilt from the task after removal, and no row is reselected.
            RemovePouFromTask(pouName, pouComment);
            ShowTask();
        }

        /// <summary>
        /// Removes the first POU in the writable copy that matches name and comment, and returns
        /// the index the scan stopped at. That index equals the POU count when nothing matched.
        /// </summary>
        private int RemovePouFromTask(string pouName, string pouComment)
        {
	        IPouObject removeObj = null;

            ICTTaskObject taskObject = GetTaskObjectToModify();

            if (taskObject == null)
            {
				var taskName = GetTaskObjectToRead()?.Name ?? pouName;
                throw new ObjectReadOnlyException(_projectHandle, _objectGuid, taskName);
            }

	        int removeIndex = 0;
            for (; removeIndex < taskObject.POUs.Count; removeIndex++)
            {
                var currentPouoObjectLookupResults = taskObject.POUs[removeIndex];

                if (currentPouoObjectLookupResults.Name == pouName && 
                    ((string.IsNullOrEmpty(pouComment) && string.IsNullOrEmpty(currentPouoObjectLookupResults.Comment)) || currentPouoObjectLookupResults.Comment == pouComment))
                {
                    removeObj = currentPouoObjectLookupResults;
                    break;
                }
                    
            }

            try
            {
                if (removeObj != null && taskObject.POUs.Contains(removeObj))
                {
                    taskObject.POUs.Remove(removeObj);
                    // After removal, one remaining use of the name turns the DUP link off. The
                    // count comes from DeviceHelper.
                    if (DeviceHelper.PouUsageCount(taskObject, pouName) == 1)
                    {
                        DeviceHelper.SetDUPLinkAlways(taskObject, pouName, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from removal or from the link update are wrapped with the original
                // kept as the inner exception.
                throw new InvalidOperationException("Can't find task object", ex);
            }

            return removeIndex;
        }

        private void SelectPouInList(int index)
        {
            // An index past the end of the snapshot first moves the position to -1 before being
            // applied.
            if (index >= _taskPouListCopy.Count)
            {
                _pouListBindingSource.Position = -1;
            }
            _pouListBindingSource.Position = index;
        }

        /// <summary>
        /// Grows the grid and its group box by one row height for each row above _maxDgvRows. It
        /// does this only if the larger box still fits below the group box's top edge in the flow
        /// panel.
        /// </summary>
        private void UpdatePOUListSize()
        {
            // Check it is necessary to resize
            if (_pouDataGridView.Rows.Count > _maxDgvRows)
            {
                // Work out the extra height required
                int extraHeight = (_pouDataGridView.Rows.Count - _maxDgvRows) * _pouDataGridView.RowTemplate.Height;
                // Check it fits in the flow layout panel and is not more than the dgv contents.
                if ((_defaultPOUdgvHeight + extraHeight + _fixedDgvToGboxMargin) < (flowLayoutPanel1.Height - groupBox1.Location.Y - _taskDescriptionPanel.Margin.Top))
                {
                    _pouDataGridView.Height = _defaultPOUdgvHeight + extraHeight;
                    groupBox1.Height = _defaultPOUgboxHeight + extraHeight;
                }
            }
            else if (_pouDataGridView.Rows.Count == _maxDgvRows)
            {
                // Sizes go back to the defaults when the count is exactly at the threshold.
                // Removing rows one at a time passes through that count.
                _pouDataGridView.Height = _defaultPOUdgvHeight;
                groupBox1.Height = _defaultPOUgboxHeight;
            }
        }

        /// <summary>
        /// Shows the interval controls only for class1 and class2 tasks. It loads the stored
        /// interval and unit, rebuilds the unit list, then validates the result.
        /// </summary>
        private void SetupIntervalControls(IObject tObject)
        {
            ICTTaskObject ctTaskObject = tObject as ICTTaskObject;
            if (ctTaskObject == null)
            {
                _intervalPanel.Visible = false;
                return;
            }

            _intervalPanel.Visible = ((ctTaskObject.CTTaskDefinition.CTKindOfTask == CTKindOfTask.class2) || (ctTaskObject.CTTaskDefinition.CTKindOfTask == CTKindOfTask.class1));
            // Setting Text raises TextChanged, so VerifyIntervalTime runs before the unit list is
            // rebuilt as well as after.
            _taskIntervalTextBox.Text = ctTaskObject.Interval;

            _intervalUnitsComboBox.BeginUpdate();
            _intervalUnitsComboBox.Items.Clear();
            _intervalUnitsComboBox.Items.Add("ms");
            if (ctTaskObject.CTTaskDefinition.CTKindOfTask == CTKindOfTask.class2)
                _intervalUnitsComboBox.Items.Add("µs");
            // A unit missing from the list gives index -1, so an integer interval then gets the
            // first unit chosen when it is parsed.
            _intervalUnitsComboBox.SelectedIndex = _intervalUnitsComboBox.FindStringExact(ctTaskObject.IntervalUnit);
            _intervalUnitsComboBox.EndUpdate();

            VerifyIntervalTime();
        }

        /// <summary>
        /// Hides and resets the watchdog group for tasks without a watchdog, for DUP task objects,
        /// and for MCI devices above 1.6 or development devices. Otherwise it loads enabled state,
        /// time, sensitivity and unit from the task object.
        /// </summary>
        private void SetupWatchdogControls(IObject tObject)
        {
            ITaskObject taskObject = tObject as ITaskObject;

            // Hide for ..
            // 1. Simple/DUP Objects
            bool hideWatchdog = taskObject == null || taskObject.Watchdog == null || tObject is IDupTaskObject;

            // 2. Devices greater than MCI1.6 or development devices.
            IDeviceObject device = tObject.FindObjectAbove<IDeviceObject>();
            if (device != null)
            {
                if (DeviceHelper.IsMciGreaterThan1Point6(device) || DeviceHelper.IsCTDevelopmentDevice(device.DeviceIdentification))
                    hideWatchdog = true;
            }

            if (hideWatchdog)
            {
                _watchdogGroupBox.Visible = false;
                _watchdogGroupBox.Enabled = false;
                _watchdogTimeUnitsComboBox.SelectedIndex = -1;
                // Hidden watchdogs are reset to sensitivity "1" and an empty time, so stale values
                // do not remain in the controls.
                _watchdogSensitivityTextBox.Text = "1";
                _watchdogTimeTextBox.Text = string.Empty;
                return;
            }

            // Setting Checked raises CheckedChanged. The handler sees that the box matches the
            // object and writes nothing.
            _enableWatchdogCheckBox.Checked = taskObject.Watchdog.Enabled;
            _watchdogControlsPanel.Enabled = taskObject.Watchdog.Enabled;
            _watchdogTimeTextBox.Text = taskObject.Watchdog.Time;
            // An empty stored sensitivity is shown as "1".
            _watchdogSensitivityTextBox.Text = (String.IsNullOrEmpty(taskObject.Watchdog.Sensitivity) ? "1" : taskObject.Watchdog.Sensitivity);
            _watchdogTimeUnitsComboBox.BeginUpdate();
            _watchdogTimeUnitsComboBox.Items.Clear();
            _watchdogTimeUnitsComboBox.Items.Add("ms");
            // Microseconds are offered only when the resolution is finer than 1 ms. For example, a
            // 250 µs resolution adds "µs", and a missing resolution never does.
            if (_taskTimeResolution != null && _taskTimeResolution.TotalMicroseconds() < 1000)
                _watchdogTimeUnitsComboBox.Items.Add("µs");
            _watchdogTimeUnitsComboBox.SelectedIndex = _watchdogTimeUnitsComboBox.FindStringExact(taskObject.Watchdog.TimeUnit);
            _watchdogTimeUnitsComboBox.EndUpdate();
            // Time errors are checked only for an enabled watchdog.
            if (taskObject.Watchdog.Enabled)
                VerifyWatchdogTime();
        }

        private void SetupEventControls(ICTTaskObject tObject)
        {
            ICTTaskObject cto = tObject as ICTTaskObject;
            // Only tasks whose KindOf is Event show the event group.
            if (cto == null || cto.KindOf != KindOfTask.Event)
            {
                _eventGroupBox.Visible = false;
                return;
            }

            _eventGroupBox.Visible = true;
        }

        /// <summary>
        /// Reloads every control from the read copy of the task. A missing task disables the whole
        /// editor. The order matters: GetTaskDefinition may replace the limits after
        /// SetupIntervalControls has validated, so the final VerifyIntervalTime checks against the
        /// device's limits.
        /// </summary>
        private void ShowTask()
        {
            // The dirty flag is taken before any refresh writes, so changes made only by loading
            // the editor can be undone afterwards.
            bool projectDirtyStatus = APEnvironment.PrimaryProject.Dirty;
            ICTTaskObject taskObject = GetTaskObjectToRead();

            if (taskObject == null)
            {
                Enabled = false;
                return;
            }

            _taskDescriptionLabel.Text = GetTaskDescriptionFromDevice(taskObject) ?? string.Empty;
            _taskDescriptionPanel.Visible = _taskDescriptionLabel.Text != string.Empty;

            SetupIntervalControls(taskObject);

            SetupWatchdogControls(taskObject);
            SetupEventControls(taskObject);
            // Binding is suspended while the snapshot is refilled, so the grid does not react to
            // each Clear and Add. ResetBindings then redraws it once.
            _pouListBindingSource.SuspendBinding();
            _taskPouListCopy.Clear();
            foreach (var pouObject in taskObject.POUs)
            {
                _taskPouListCopy.Add(pouObject);
            }
            _pouListBindingSource.ResumeBinding();
            _pouListBindingSource.ResetBindings(false);

            GetTaskDefinition(taskObject);
            // If the project was clean before, syncing the definition and setting up controls
            // should not leave it marked as changed.
            if (projectDirtyStatus == false && APEnvironment.PrimaryProject.Dirty)
                APEnvironment.PrimaryProject.SetDirty(false);
            
            VerifyIntervalTime();
        }

        /// <summary>
        /// Shows or clears an error icon beside a text box. The watchdog time box uses its own
        /// provider, and every other box shares the interval provider.
        /// </summary>
        private void ShowTextBoxEntryError(TextBox textbox, string error)
        {
            ErrorProvider errorProv = (textbox == _watchdogTimeTextBox ? errorProvider_watchdog : errorProvider_interval);
            if (textbox == null)
                throw new ArgumentNullException("textbox");

            // Clear removes every error on the chosen provider, not only this box's, and a
            // disabled box never shows an error.
            if (string.IsNullOrEmpty(error) || !textbox.Enabled)
            {
                errorProv.Clear();
            }
            else
            {
                errorProv.SetIconAlignment(textbox, ErrorIconAlignment.MiddleRight);
                // A negative padding of half the icon width pulls the icon over the text box's
                // right edge.
                errorProv.SetIconPadding(textbox, -errorProv.Icon.Width / 2);
                errorProv.SetError(textbox, error);
            }
        }

        private void SetReadOnlyComments()
        {
            foreach (DataGridViewRow dgr in _pouDataGridView.Rows)
            {
                // A null or non-string cell value counts as not containing the keyword, so the
                // cell stays editable.
                _pouDataGridView[DgvCommentCol, dgr.Index].ReadOnly =((_pouDataGridView[DgvCommentCol, dgr.Index]?.Value as string)?.ToLower().Contains(AutocodeKeyword) ?? false);
            }
        }

        /// <summary>
        /// Enables the buttons from the current selection. Add is allowed while the count is below
        /// the definition's MaximumNumberOfPous, and the move buttons follow the selected row's
        /// position. For example, with 3 rows and the last one selected, Move Up is enabled and
        /// Move Down is not, since 2 &lt; 2 is false.
        /// </summary>
        private void UpdatePouActionButtonStates()
        {
            int currentIndex = -1;
            if (_pouDataGridView.SelectedRows.Count > 0)
            {
                currentIndex = _pouDataGridView.SelectedRows[0].Cells[0].RowIndex;
            }

            int maxIndex = _pouDataGridView.Rows.Count - 1;

            _addPouButton.Enabled = _pouListBindingSource.Count < _taskDefinition.MaximumNumberOfPous;
            _removePouButton.Enabled = (currentIndex != -1);
            _changePouButton.Enabled = (currentIndex != -1);
            _openPouButton.Enabled= (currentIndex != -1);
            _movePouUpButton.Enabled = currentIndex > 0;
            _movePouDownButton.Enabled = currentIndex < maxIndex;
        }

        /// <summary>
        /// Returns the first failing message, checking the resolution multiple, then the maximum,
        /// then the minimum, or null when the time passes. A null bound skips its check. Class2
        /// tasks skip the multiple check.
        /// </summary>
        private string ValidateIecTimeEntry(IecTimeInterval time, IecTimeInterval min, IecTimeInterval max, IecTimeInterval resolution)
        {
            // For example, with a 1 ms resolution (1000 µs), a 1500 µs time leaves 500 and fails,
            // while 2000 µs passes.
            if (resolution != null && time.TotalMicroseconds() % resolution.TotalMicroseconds() != 0 && _taskDefinition.CTKindOfTask !=CTKindOfTask.class2)
            {
                // Validate that the time is a multiple of the resolution
                return string.Format(CultureInfo.CurrentCulture, Strings.CTTaskObjectEditor_IntervalMultipleError, _taskTimeResolution);
            }
            if (max != null && time > max)
            {
                // Validate that the time is not more than the maximum time
                return string.Format(CultureInfo.CurrentCulture, Strings.CTTaskObjectEditor_MaxInterval, _maximumTaskInterval);
            }
            if (min != null && time < min)
            {
                // Validate that the time is not less than the minimum time
                return string.Format(CultureInfo.CurrentCulture, Strings.CTTaskObjectEditor_MinInterval, _minimumTaskInterval);
            }

            return null;
        }

        /// <summary>
        /// Parses the interval text, validates it, and writes it to the task when it differs from
        /// the stored interval. Failures show an error and stop without writing. A read-only task
        /// has its stored value put back into the controls.
        /// </summary>
        private void VerifyIntervalTime()
        {
            bool usingUnitsCombo;
            IecTimeInterval time = GetTextboxContentAsIecTime(_taskIntervalTextBox, _intervalUnitsComboBox, out usingUnitsCombo);
            if (time == null)
            {
                ShowTextBoxEntryError(_taskIntervalTextBox,
                    string.Format(CultureInfo.CurrentCulture, Strings.CTTaskObjectEditor_InvalidTime,_taskIntervalTextBox.Text));
                return;
            }

            // Set the interval units combo box control enabled state / visibility
            SetIntervalUnitsComboBoxEnable(usingUnitsCombo);
            string error = ValidateIecTimeEntry(time, _minimumTaskInterval, _maximumTaskInterval, _taskTimeResolution);
            if (error != null)
            {
                ShowTextBoxEntryError(_taskIntervalTextBox, error);
                return;
            }
            if(_taskDefinition.CTKindOfTask == CTKindOfTask.class2)
            {
                // Class2 tasks with a position interval list accept only listed values. The time
                // is compared as its microsecond total in invariant text, for example t#2ms
                // becomes "2000".
                if(_taskDefinition.PositionIntervalList.Count > 0)
                {
                    string intervaltime = time.TotalMicroseconds().ToString(CultureInfo.InvariantCulture);
                    if(_taskDefinition.PositionIntervalList.FirstOrDefault(x => x == intervaltime) == null)
                    {
                        error = string.Format(CultureInfo.CurrentCulture, Strings.CTTaskObjectEditor_InvalidPositionIntervalTime);
                        ShowTextBoxEntryError(_taskIntervalTextBox, error);
                        return;
                    }
                }
            }
            // If time is valid, and differs from task object interval, update task object
            ICTTaskObject taskObject = GetTaskObjectToRead();

            // Writes only when the parsed time differs from the stored one, so merely showing the
            // value takes no writable copy.
            if (!time.EqualsTaskObjectInterval(taskObject))
            {
                // Need to update task object interval
                ICTTaskObject mo = GetTaskObjectToModify();
                if (mo == null)
                {
                    // Cannot modify, reset ui back to original value it gets lost at user input
                    _taskIntervalTextBox.Text = taskObject.Interval;
                    _intervalUnitsComboBox.SelectedIndex =
                        _intervalUnitsComboBox.FindStringExact(taskObject.IntervalUnit);
                }
                else
                {
                    // Object is modifiable, update the divice object based on selected units
                    if (time.ToString().Contains("µs"))
                    {
                        // A time whose text contains "µs" is stored as a bare microsecond number
                        // with unit "µs".
                        mo.IntervalUnit = "µs";
                        mo.Interval = time.Microseconds.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // Other times are stored as the IEC text of the parsed value, with the
                        // combo unit or an empty string when none is selected.
                        mo.Interval = time.ToString();
                        mo.IntervalUnit = (_intervalUnitsComboBox.SelectedItem == null) ? string.Empty : _intervalUnitsComboBox.SelectedItem.ToString();
                    }
                }
            }

            ShowTextBoxEntryError(_taskIntervalTextBox, null);

        }

        private void SetWatchdogTimeUnitsComboBoxEnable(bool enable)
        {
            // Disabling also clears the selection, so a literal entry shows no unit.
            _watchdogTimeUnitsComboBox.Enabled = enable;
            if (!enable)
                _watchdogTimeUnitsComboBox.SelectedIndex = -1;
        }

        private void SetIntervalUnitsComboBoxEnable(bool enable)
        {
            _intervalUnitsComboBox.Enabled = enable;
            if (!enable)
                _intervalUnitsComboBox.SelectedIndex = -1;
       }

        /// <summary>
        /// Validates the watchdog time against the task's interval limits and resolution, with the
        /// same parsing as the interval. The unit box state is set only after validation passes. A
        /// differing valid time is written to the watchdog, or the UI is put back when the task is
        /// read-only.
        /// </summary>
        private void VerifyWatchdogTime()
        {
            bool usingUnitsCombo;
            IecTimeInterval time = GetTextboxContentAsIecTime(_watchdogTimeTextBox, _watchdogTimeUnitsComboBox, out usingUnitsCombo);
            if (time == null)
            {
                ShowTextBoxEntryError(_watchdogTimeTextBox, string.Format(CultureInfo.CurrentCulture, Strings.CTTaskObjectEditor_InvalidTime, _watchdogTimeTextBox.Text));
                return;
            }

            string error = ValidateIecTimeEntry(time, _minimumTaskInterval, _maximumTaskInterval,  _taskTimeResolution);
            if (error != null)
            {
                ShowTextBoxEntryError(_watchdogTimeTextBox, error);
                return;
            }
            // Set the interval units combo box control enabled state / visibility
            SetWatchdogTimeUnitsComboBoxEnable(usingUnitsCombo);

            // If time is valid, and differs from task object interval, update task object
            ICTTaskObject taskObject = GetTaskObjectToRead();

            // The unit is compared with the combo's SelectedText, while stored values come from
            // SelectedItem.
            if (taskObject.Watchdog.Time != time.ToString() || taskObject.Watchdog.TimeUnit != _watchdogTimeUnitsComboBox.SelectedText)
            {
                // Need to update task object interval
                var mo = GetTaskObjectToModify();
                if (mo == null)
                {
                    // Cannot modify, reset ui back to original value as it gets lost at user input
                    _watchdogTimeTextBox.Text = taskObject.Watchdog.Time;
                    _watchdogTimeUnitsComboBox.SelectedIndex = _watchdogTimeUnitsComboBox.FindStringExact(taskObject.Watchdog.TimeUnit);
                }
                else
                {
                    // Object is modifiable, update the divice object based on selected units
                    if (time.ToString().Contains("µs"))
                    {
                        mo.Watchdog.TimeUnit = "µs";
                        mo.Watchdog.Time = time.Microseconds.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // Here the raw text box content is stored, not the parsed time's text.
                        mo.Watchdog.Time = _watchdogTimeTextBox.Text;
                        mo.Watchdog.TimeUnit = (_watchdogTimeUnitsComboBox.SelectedItem == null) ? string.Empty : _watchdogTimeUnitsComboBox.SelectedItem.ToString();
                    }
                }
            }
            ShowTextBoxEntryError(_watchdogTimeTextBox, null);
        }


        /// <summary>
        /// Disables the editor while the application above the object is logged in online, and
        /// enables it after logout. With no application or no online record, the state is left as
        /// it is.
        /// </summary>
        private void UpdateEnabledState(IObject oObject)
        {
            IApplicationObject appObject = oObject.FindObjectAbove<IApplicationObject>();
            if (appObject != null)
            {
                var appOnlineInfo = SystemInstances.OnlineMgr.GetApplication(appObject.ApplicationGuid);
                if (appOnlineInfo != null)
                {
                    Enabled = !appOnlineInfo.IsLoggedIn;
                }
            }
        }

        /// <summary>
        /// For class2 tasks, this unlocks the interval and then locks it again if the link device
        /// under the device has any synchronous link. Tasks of other kinds are left as they are.
        /// </summary>
        private void CheckSyncLinkStatus()
        {
            var taskObject = GetTaskObjectToRead();
            if (taskObject != null && taskObject.CTTaskDefinition.CTKindOfTask ==CTKindOfTask.class2)
            {
                _intervalPanel.Enabled = true;
                _labelIntervallockedToSyncLink.Visible = false;
                var deviceObject = taskObject.FindObjectAbove<IDeviceObject>();
                if (deviceObject != null)
                {
                    var linkObject = ProjectHelper.FindObjectBelow<ILinkDevice>(deviceObject.MetaObject);
                    if (linkObject != null)
                    {
                        var links = CyclicLinkHelper.GetLinks(linkObject);
                        foreach (var link in links)
                        {
                            // The first synchronous link is enough, so the loop stops there.
                            if (link.LinkType == OfflineCyclicData.Links.LinkType.Synchronous)
                            {
                                _intervalPanel.Enabled = false;
                                _labelIntervallockedToSyncLink.Visible = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// True when the description, the interval definition or the position interval list
        /// differs. The list comparison is order-sensitive, so the same values in another order
        /// count as a change.
        /// </summary>
        private bool TaskDefinitionModificationRequired(ICTTaskDefinition def,ICTTaskDefinition def2)
        {
            if (def.Description != def2.Description ||
                !TaskIntervalDefinitionsEqual(def.IntervalDefinition, def2.IntervalDefinition) ||
                !def.PositionIntervalList.SequenceEqual(def2.PositionIntervalList))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Compares minimum, maximum, default and resolution with ==, so values written differently
        /// count as different.
        /// </summary>
        public bool TaskIntervalDefinitionsEqual(ICTTaskIntervalDefinition ctTaskIntervalDefinition, ICTTaskIntervalDefinition ctTaskIntervalDefinition2)
        {
            if (ctTaskIntervalDefinition.Minimum == ctTaskIntervalDefinition2.Minimum &&
                ctTaskIntervalDefinition.Maximum == ctTaskIntervalDefinition2.Maximum &&
                ctTaskIntervalDefinition.Default == ctTaskIntervalDefinition2.Default &&
                ctTaskIntervalDefinition.Resolution == ctTaskIntervalDefinition2.Resolution)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Subscribes to online and active-view events while a window handle exists.
        /// OnHandleDestroyed removes exactly these handlers, so long-lived host managers stop
        /// calling a destroyed control.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            SystemInstances.OnlineMgr.AfterApplicationLogin += OnApplicationLogEvent;
            SystemInstances.OnlineMgr.AfterApplicationLogout += OnApplicationLogEvent;
            // The active-view event exists only on frames implementing IFrame14. Other frames
            // never trigger CheckSyncLinkStatus.
            var iframe14 = SystemInstances.Engine.Frame as IFrame14;
            if (iframe14 != null)
                iframe14.ActiveViewChanged += OnActiveViewChanged;
            
            base.OnHandleCreated(e);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            SystemInstances.OnlineMgr.AfterApplicationLogin -= OnApplicationLogEvent;
            SystemInstances.OnlineMgr.AfterApplicationLogout -= OnApplicationLogEvent;

            var iframe14 = SystemInstances.Engine.Frame as IFrame14;
            if (iframe14 != null)
                iframe14.ActiveViewChanged -= OnActiveViewChanged;

            base.OnHandleDestroyed(e);
        }


        private void OnActiveViewChanged(object sender, EventArgs e)
        {
             // Relies on the Equals override, so any editor view for the same object and project
             // counts as this one.
             if (Equals(SystemInstances.Engine.Frame.ActiveView, this))
            {
                    CheckSyncLinkStatus();
            }
        }


        /// <summary>
        /// Writes the trimmed sensitivity into the watchdog, then validates it. It does nothing
        /// while the watchdog is off or missing. A read-only task puts the stored text back, and
        /// the TextChanged that raises then finds the values equal.
        /// </summary>
        private void OnWatchdogSensitivityTextBoxTextChanged(object sender, EventArgs e)
        {
            var ctObject = GetTaskObjectToRead();
            if (ctObject.Watchdog?.Enabled != true)
                return;

            if (ctObject.Watchdog.Sensitivity != _watchdogSensitivityTextBox.Text.Trim())
            {
                // Object is modifiable, update the device object based on selected units
                var ctObjectMod = GetTaskObjectToModify();
                if (ctObjectMod == null)
                {
                    _watchdogSensitivityTextBox.Text = ctObject.Watchdog.Sensitivity;
                }
                else
                {
                    ctObjectMod.Watchdog.Sensitivity = _watchdogSensitivityTextBox.Text.Trim();
                }
            }
            CheckWatchdogSensitivity();
        }

        private void OnWatchdogTimeTextBoxTextChanged(object sender, EventArgs e)
        {
            VerifyWatchdogTime();
        }

        private void OnWatchdogTimeUnitsComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            VerifyWatchdogTime();
        }

        private void OnApplicationLogEvent(object sender, OnlineEventArgs e)
        {
            // Reads the task again on each login or logout and updates the Enabled state.
            var ctObjectMod = GetTaskObjectToRead();
            if (ctObjectMod != null)
            {
                UpdateEnabledState(ctObjectMod);
            }
        }

        private void OnButtonEventClick(object sender, EventArgs e)
        {
            // A cancelled input assistant leaves the box empty or null.
            txtEventName.Text = GetEventNameFromUser();
        }

        private void OnTaskIntervalTextBoxTextChanged(object sender, EventArgs e)
        {
            // Every keystroke is validated and, if valid, written straight to the task.
            VerifyIntervalTime();
        }

        private void _pouDataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            UpdatePOUListSize();
            SetReadOnlyComments();
        }

        private void _pouDataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            UpdatePOUListSize();
            SetReadOnlyComments();
        }

        /// <summary>
        /// Removes the autocode keyword from a typed comment, then stores the grid's comment in the
        /// writable task at the index of the matching POU. Nothing is stored when no POU matches or
        /// the task is read-only.
        /// </summary>
        private void PouDataGridViewOnCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            var pouComment = _pouDataGridView[DgvCommentCol, e.RowIndex].Value as string;
            if (pouComment?.ToLower().Contains(AutocodeKeyword) == true)
            {
                // The whole comment is lowercased, so "Autocode: Main" becomes "main". Setting
                // Value raises CellValueChanged again, and the second pass finds no keyword.
                _pouDataGridView[DgvCommentCol, e.RowIndex].Value = pouComment.ToLower().Replace(AutocodeKeyword, "").Trim();
            }
            // The lookup uses the edited comment, so it matches the POU only where the read copy
            // already holds that comment.
            IPouObject newOE = FindPouInTaskPouList(_pouDataGridView[DgvPouNameCol, e.RowIndex].Value as string ?? string.Empty, _pouDataGridView[DgvCommentCol, e.RowIndex].Value as string ?? string.Empty, out int index);

            ICTTaskObject mo = GetTaskObjectToModify();

            if (newOE != null && mo != null)
            {
                mo.POUs[index].Comment = newOE.Comment;
            }
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            // The designer container owns the two error providers.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. It also wires every event handler that the constructor does not. Text
        /// and unit changes go to the Verify methods, button clicks to the POU and event actions,
        /// and the flow panel's SizeChanged to UpdateControlSizes. The grid height of 174 and group
        /// box height of 206 set here are the defaults the constructor records.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(CTTaskObjectEditor));
            errorProvider_interval = new ErrorProvider(components);
            _taskDescriptionLabel = new Label();
            flowLayoutPanel1 = new FlowLayoutPanel();
            _taskDescriptionPanel = new Panel();
            pictureBox1 = new PictureBox();
            _eventGroupBox = new GroupBox();
            btnEvent = new Button();
            txtEventName = new TextBox();
            _intervalPanel = new Panel();
            _labelIntervallockedToSyncLink = new Label();
            _intervalUnitsComboBox = new ComboBox();
            _intervalLabel = new Label();
            _taskIntervalTextBox = new TextBox();
            _watchdogGroupBox = new GroupBox();
            _watchdogControlsPanel = new Panel();
            label1 = new Label();
            _watchdogSensitivityTextBox = new TextBox();
            _watchdogTimeTextBox = new TextBox();
            _watchdogTimeUnitsComboBox = new ComboBox();
            label2 = new Label();
            _enableWatchdogCheckBox = new CheckBox();
            groupBox1 = new GroupBox();
            _pouDataGridView = new DataGridView();
            PouNameColumn = new DataGridViewTextBoxColumn();
            PouCommentColumn = new DataGridViewTextBoxColumn();
            _addPouButton = new Button();
            _removePouButton = new Button();
            _openPouButton = new Button();
            _movePouUpButton = new Button();
            _movePouDownButton = new Button();
            _changePouButton = new Button();
            errorProvider_watchdog = new ErrorProvider(components);
            ((ISupportInitialize)errorProvider_interval).BeginInit();
            flowLayoutPanel1.SuspendLayout();
            _taskDescriptionPanel.SuspendLayout();
            ((ISupportInitialize)pictureBox1).BeginInit();
            _eventGroupBox.SuspendLayout();
            _intervalPanel.SuspendLayout();
            _watchdogGroupBox.SuspendLayout();
            _watchdogControlsPanel.SuspendLayout();
            groupBox1.SuspendLayout();
            ((ISupportInitialize)_pouDataGridView).BeginInit();
            ((ISupportInitialize)errorProvider_watchdog).BeginInit();
            SuspendLayout();
            // 
            // errorProvider_interval
            // 
            errorProvider_interval.ContainerControl = this;
            // 
            // _taskDescriptionLabel
            // 
            _taskDescriptionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _taskDescriptionLabel.BackColor = SystemColors.Info;
            _taskDescriptionLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            _taskDescriptionLabel.Location = new Point(64, 4);
            _taskDescriptionLabel.Margin = new Padding(10, 20, 10, 0);
            _taskDescriptionLabel.Name = "_taskDescriptionLabel";
            _taskDescriptionLabel.Size = new Size(684, 47);
            _taskDescriptionLabel.TabIndex = 2;
            _taskDescriptionLabel.Text = "Task description goes in here";
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Controls.Add(_taskDescriptionPanel);
            flowLayoutPanel1.Controls.Add(_eventGroupBox);
            flowLayoutPanel1.Controls.Add(_intervalPanel);
            flowLayoutPanel1.Controls.Add(_watchdogGroupBox);
            flowLayoutPanel1.Controls.Add(groupBox1);
            flowLayoutPanel1.Dock = DockStyle.Fill;
            flowLayoutPanel1.FlowDirection = FlowDirection.TopDown;
            flowLayoutPanel1.Location = new Point(0, 0);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(764, 570);
            flowLayoutPanel1.TabIndex = 3;
            flowLayoutPanel1.WrapContents = false;
            flowLayoutPanel1.SizeChanged += CTTaskObjectEditorSizeChanged;
            // 
            // _taskDescriptionPanel
            // 
            _taskDescriptionPanel.Anchor = AnchorStyles.None;
            _taskDescriptionPanel.BackColor = SystemColors.Info;
            _taskDescriptionPanel.Controls.Add(_taskDescriptionLabel);
            _taskDescriptionPanel.Controls.Add(pictureBox1);
            _taskDescriptionPanel.Location = new Point(3, 15);
            _taskDescriptionPanel.Margin = new Padding(3, 15, 3, 3);
            _taskDescriptionPanel.MinimumSize = new Size(35, 54);
            _taskDescriptionPanel.Name = "_taskDescriptionPanel";
            _taskDescriptionPanel.Size = new Size(758, 54);
            _taskDescriptionPanel.TabIndex = 7;
            // 
            // pictureBox1
            // 
            pictureBox1.Image = Resources.info;
            pictureBox1.Location = new Point(3, 3);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(48, 48);
            pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
            pictureBox1.TabIndex = 0;
            pictureBox1.TabStop = false;
            // 
            // _eventGroupBox
            // 
            _eventGroupBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            _eventGroupBox.Controls.Add(btnEvent);
            _eventGroupBox.Controls.Add(txtEventName);
            _eventGroupBox.Location = new Point(3, 75);
            _eventGroupBox.Name = "_eventGroupBox";
            _eventGroupBox.Size = new Size(758, 103);
            _eventGroupBox.TabIndex = 8;
            _eventGroupBox.TabStop = false;
            _eventGroupBox.Text = "Events";
            // 
            // btnEvent
            // 
            btnEvent.Location = new Point(346, 41);
            btnEvent.Name = "btnEvent";
            btnEvent.Size = new Size(75, 23);
            btnEvent.TabIndex = 1;
            btnEvent.Text = "Get Events";
            btnEvent.UseVisualStyleBackColor = true;
            btnEvent.Click += OnButtonEventClick;
            // 
            // txtEventName
            // 
            txtEventName.Enabled = false;
            txtEventName.Location = new Point(9, 41);
            txtEventName.Name = "txtEventName";
            txtEventName.Size = new Size(264, 20);
            txtEventName.TabIndex = 0;
            // 
            // _intervalPanel
            // 
            _intervalPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            _intervalPanel.Controls.Add(_labelIntervallockedToSyncLink);
            _intervalPanel.Controls.Add(_intervalUnitsComboBox);
            _intervalPanel.Controls.Add(_intervalLabel);
            _intervalPanel.Controls.Add(_taskIntervalTextBox);
            _intervalPanel.Location = new Point(3, 196);
            _intervalPanel.Margin = new Padding(3, 15, 3, 3);
            _intervalPanel.Name = "_intervalPanel";
            _intervalPanel.Size = new Size(758, 28);
            _intervalPanel.TabIndex = 3;
            // 
            // _labelIntervallockedToSyncLink
            // 
            _labelIntervallockedToSyncLink.AutoSize = true;
            _labelIntervallockedToSyncLink.Location = new Point(348, 7);
            _labelIntervallockedToSyncLink.Name = "_labelIntervallockedToSyncLink";
            _labelIntervallockedToSyncLink.Size = new Size(304, 13);
            _labelIntervallockedToSyncLink.TabIndex = 3;
            _labelIntervallockedToSyncLink.Text = "The position task interval is locked to synchronous data period.";
            _labelIntervallockedToSyncLink.Visible = false;
            // 
            // _intervalUnitsComboBox
            // 
            _intervalUnitsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _intervalUnitsComboBox.FormattingEnabled = true;
            _intervalUnitsComboBox.Items.AddRange(new object[] { "ms" });
            _intervalUnitsComboBox.Location = new Point(293, 3);
            _intervalUnitsComboBox.Name = "_intervalUnitsComboBox";
            _intervalUnitsComboBox.Size = new Size(49, 21);
            _intervalUnitsComboBox.TabIndex = 1;
            _intervalUnitsComboBox.SelectedIndexChanged += IntervalUnitsComboBoxSelectedIndexChanged;
            // 
            // _intervalLabel
            // 
            _intervalLabel.AutoSize = true;
            _intervalLabel.Location = new Point(4, 7);
            _intervalLabel.Name = "_intervalLabel";
            _intervalLabel.Size = new Size(116, 13);
            _intervalLabel.TabIndex = 1;
            _intervalLabel.Text = "Interval (e.g. t#200ms):";
            // 
            // _taskIntervalTextBox
            // 
            _taskIntervalTextBox.Location = new Point(151, 3);
            _taskIntervalTextBox.Name = "_taskIntervalTextBox";
            _taskIntervalTextBox.Size = new Size(122, 20);
            _taskIntervalTextBox.TabIndex = 2;
            _taskIntervalTextBox.TextChanged += OnTaskIntervalTextBoxTextChanged;
            // 
            // _watchdogGroupBox
            // 
            _watchdogGroupBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            _watchdogGroupBox.Controls.Add(_watchdogControlsPanel);
            _watchdogGroupBox.Controls.Add(_enableWatchdogCheckBox);
            _watchdogGroupBox.Location = new Point(3, 230);
            _watchdogGroupBox.Name = "_watchdogGroupBox";
            _watchdogGroupBox.Size = new Size(758, 103);
            _watchdogGroupBox.TabIndex = 7;
            _watchdogGroupBox.TabStop = false;
            _watchdogGroupBox.Text = "Watchdog";
            // 
            // _watchdogControlsPanel
            // 
            _watchdogControlsPanel.Controls.Add(label1);
            _watchdogControlsPanel.Controls.Add(_watchdogSensitivityTextBox);
            _watchdogControlsPanel.Controls.Add(_watchdogTimeTextBox);
            _watchdogControlsPanel.Controls.Add(_watchdogTimeUnitsComboBox);
            _watchdogControlsPanel.Controls.Add(label2);
            _watchdogControlsPanel.Location = new Point(3, 43);
            _watchdogControlsPanel.Name = "_watchdogControlsPanel";
            _watchdogControlsPanel.Size = new Size(347, 55);
            _watchdogControlsPanel.TabIndex = 4;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(3, 7);
            label1.Name = "label1";
            label1.Size = new Size(104, 13);
            label1.TabIndex = 1;
            label1.Text = "Time (e.g. t#200ms):";
            // 
            // _watchdogSensitivityTextBox
            // 
            _watchdogSensitivityTextBox.Location = new Point(148, 29);
            _watchdogSensitivityTextBox.Name = "_watchdogSensitivityTextBox";
            _watchdogSensitivityTextBox.Size = new Size(191, 20);
            _watchdogSensitivityTextBox.TabIndex = 2;
            _watchdogSensitivityTextBox.TextChanged += OnWatchdogSensitivityTextBoxTextChanged;
            // 
            // _watchdogTimeTextBox
            // 
            _watchdogTimeTextBox.Location = new Point(148, 3);
            _watchdogTimeTextBox.Name = "_watchdogTimeTextBox";
            _watchdogTimeTextBox.Size = new Size(122, 20);
            _watchdogTimeTextBox.TabIndex = 2;
            _watchdogTimeTextBox.TextChanged += OnWatchdogTimeTextBoxTextChanged;
            // 
            // _watchdogTimeUnitsComboBox
            // 
            _watchdogTimeUnitsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _watchdogTimeUnitsComboBox.FormattingEnabled = true;
            _watchdogTimeUnitsComboBox.Items.AddRange(new object[] { "ms" });
            _watchdogTimeUnitsComboBox.Location = new Point(290, 3);
            _watchdogTimeUnitsComboBox.Name = "_watchdogTimeUnitsComboBox";
            _watchdogTimeUnitsComboBox.Size = new Size(49, 21);
            _watchdogTimeUnitsComboBox.TabIndex = 1;
            _watchdogTimeUnitsComboBox.SelectedIndexChanged += OnWatchdogTimeUnitsComboBoxSelectedIndexChanged;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(3, 33);
            label2.Name = "label2";
            label2.Size = new Size(57, 13);
            label2.TabIndex = 1;
            label2.Text = "Sensitivity:";
            // 
            // _enableWatchdogCheckBox
            // 
            _enableWatchdogCheckBox.AutoSize = true;
            _enableWatchdogCheckBox.Location = new Point(7, 20);
            _enableWatchdogCheckBox.Name = "_enableWatchdogCheckBox";
            _enableWatchdogCheckBox.Size = new Size(59, 17);
            _enableWatchdogCheckBox.TabIndex = 0;
            _enableWatchdogCheckBox.Text = "Enable";
            _enableWatchdogCheckBox.UseVisualStyleBackColor = true;
            _enableWatchdogCheckBox.CheckedChanged += EnableWatchdogCheckBoxCheckedChanged;
            // 
            // groupBox1
            // 
            groupBox1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.Controls.Add(_pouDataGridView);
            groupBox1.Controls.Add(_addPouButton);
            groupBox1.Controls.Add(_removePouButton);
            groupBox1.Controls.Add(_openPouButton);
            groupBox1.Controls.Add(_movePouUpButton);
            groupBox1.Controls.Add(_movePouDownButton);
            groupBox1.Controls.Add(_changePouButton);
            groupBox1.Location = new Point(3, 339);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(758, 206);
            groupBox1.TabIndex = 6;
            groupBox1.TabStop = false;
            groupBox1.Text = "POUs";
            // 
            // _pouDataGridView
            // 
            _pouDataGridView.AllowUserToAddRows = false;
            _pouDataGridView.AllowUserToDeleteRows = false;
            _pouDataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _pouDataGridView.BackgroundColor = SystemColors.Window;
            _pouDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            _pouDataGridView.Columns.AddRange(new DataGridViewColumn[] { PouNameColumn, PouCommentColumn });
            _pouDataGridView.Location = new Point(151, 19);
            _pouDataGridView.MultiSelect = false;
            _pouDataGridView.Name = "_pouDataGridView";
            _pouDataGridView.RowHeadersVisible = false;
            _pouDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _pouDataGridView.Size = new Size(600, 174);
            _pouDataGridView.TabIndex = 6;
            _pouDataGridView.SelectionChanged += PouDataGridViewSelectionChanged;
            // 
            // PouNameColumn
            // 
            PouNameColumn.DataPropertyName = "Name";
            PouNameColumn.HeaderText = "POU";
            PouNameColumn.MaxInputLength = 255;
            PouNameColumn.Name = "PouNameColumn";
            PouNameColumn.ReadOnly = true;
            PouNameColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            PouNameColumn.Width = 150;
            // 
            // PouCommentColumn
            // 
            PouCommentColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            PouCommentColumn.DataPropertyName = "Comment";
            PouCommentColumn.HeaderText = "Comment";
            PouCommentColumn.Name = "PouCommentColumn";
            PouCommentColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // _addPouButton
            // 
            _addPouButton.AutoSize = true;
            _addPouButton.Image = Resources.PouAdd_16;
            _addPouButton.ImageAlign = ContentAlignment.MiddleLeft;
            _addPouButton.Location = new Point(6, 19);
            _addPouButton.Name = "_addPouButton";
            _addPouButton.Size = new Size(139, 24);
            _addPouButton.TabIndex = 4;
            _addPouButton.Text = "Add POU";
            _addPouButton.UseVisualStyleBackColor = true;
            _addPouButton.Click += AddPouButtonClick;
            // 
            // _removePouButton
            // 
            _removePouButton.Image = Resources.PouRemove_16;
            _removePouButton.ImageAlign = ContentAlignment.MiddleLeft;
            _removePouButton.Location = new Point(6, 49);
            _removePouButton.Name = "_removePouButton";
            _removePouButton.Size = new Size(139, 24);
            _removePouButton.TabIndex = 5;
            _removePouButton.Text = "Remove POU";
            _removePouButton.UseVisualStyleBackColor = true;
            _removePouButton.Click += RemovePouButtonClick;
            // 
            // _openPouButton
            // 
            _openPouButton.Image = Resources.PouEdit_16;
            _openPouButton.ImageAlign = ContentAlignment.MiddleLeft;
            _openPouButton.Location = new Point(6, 79);
            _openPouButton.Name = "_openPouButton";
            _openPouButton.Size = new Size(139, 24);
            _openPouButton.TabIndex = 5;
            _openPouButton.Text = "Open POU";
            _openPouButton.UseVisualStyleBackColor = true;
            _openPouButton.Click += OpenPouButtonClick;
            // 
            // _movePouUpButton
            // 
            _movePouUpButton.AutoSize = true;
            _movePouUpButton.Image = Resources.PouUp_16;
            _movePouUpButton.ImageAlign = ContentAlignment.MiddleLeft;
            _movePouUpButton.Location = new Point(6, 139);
            _movePouUpButton.Name = "_movePouUpButton";
            _movePouUpButton.Size = new Size(139, 24);
            _movePouUpButton.TabIndex = 4;
            _movePouUpButton.Text = "Move Up";
            _movePouUpButton.UseVisualStyleBackColor = true;
            _movePouUpButton.Click += MovePouUpButtonClick;
            // 
            // _movePouDownButton
            // 
            _movePouDownButton.Image = Resources.PouDown_16;
            _movePouDownButton.ImageAlign = ContentAlignment.MiddleLeft;
            _movePouDownButton.Location = new Point(6, 169);
            _movePouDownButton.Name = "_movePouDownButton";
            _movePouDownButton.Size = new Size(139, 24);
            _movePouDownButton.TabIndex = 5;
            _movePouDownButton.Text = "Move Down";
            _movePouDownButton.UseVisualStyleBackColor = true;
            _movePouDownButton.Click += MovePouDownButtonClick;
            // 
            // _changePouButton
            // 
            _changePouButton.Image = (System.Drawing.Image)resources.GetObject("_changePouButton.Image");
            _changePouButton.ImageAlign = ContentAlignment.MiddleLeft;
            _changePouButton.Location = new Point(6, 109);
            _changePouButton.Name = "_changePouButton";
            _changePouButton.Size = new Size(139, 24);
            _changePouButton.TabIndex = 5;
            _changePouButton.Text = "Change POU";
            _changePouButton.UseVisualStyleBackColor = true;
            _changePouButton.Click += ChangePouButtonClick;
            // 
            // errorProvider_watchdog
            // 
            errorProvider_watchdog.ContainerControl = this;
            // 
            // CTTaskObjectEditor
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(flowLayoutPanel1);
            Name = "CTTaskObjectEditor";
            Size = new Size(764, 570);
            VisibleChanged += CTTaskObjectEditorVisibleChanged;
            ((ISupportInitialize)errorProvider_interval).EndInit();
            flowLayoutPanel1.ResumeLayout(false);
            _taskDescriptionPanel.ResumeLayout(false);
            _taskDescriptionPanel.PerformLayout();
            ((ISupportInitialize)pictureBox1).EndInit();
            _eventGroupBox.ResumeLayout(false);
            _eventGroupBox.PerformLayout();
            _intervalPanel.ResumeLayout(false);
            _intervalPanel.PerformLayout();
            _watchdogGroupBox.ResumeLayout(false);
            _watchdogGroupBox.PerformLayout();
            _watchdogControlsPanel.ResumeLayout(false);
            _watchdogControlsPanel.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((ISupportInitialize)_pouDataGridView).EndInit();
            ((ISupportInitialize)errorProvider_watchdog).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
