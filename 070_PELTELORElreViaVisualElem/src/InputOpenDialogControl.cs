/*
 * Edits the settings of an open-dialog input action: which dialog to open, its parameter and
 * result values, whether it opens modal, and whether it opens centered or at an X/Y position given
 * as expressions. Choosing a dialog in the combo box rebuilds the parameter table model from that
 * dialog's interface variables, and keeps the previous dialog's values in _configuration so that
 * switching back restores them. InitializeIntellisense stores the project handle and calling
 * object used by those lookups and swaps the X/Y text boxes for IEC text editors.
 * SetPositionOffset and GetPositionOffset assert that this has happened, and they pack the focused
 * field into the upper 16 bits of a position and the caret offset into the lower 16.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.IECTextEditor;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem{

    #region InputOpenDialogControl

    public partial class InputOpenDialogControl : UserControl, IInputActionControl {

        /// <summary>
        /// Set by InitializeIntellisense and passed to every dialog parameter lookup and editor
        /// initialization below.
        /// </summary>
        private Guid _gdCallingObject;
        private int _nProjectHandle;
        /// <summary>
        /// Parameter table column widths captured in BeforeEdit and reapplied in AfterEditAccepted;
        /// null when the table had no columns.
        /// </summary>
        private int[] _iColWidths;
        /// <summary>
        /// Name of the dialog whose values the tables currently show, used as the key for saving
        /// them when the selection changes.
        /// </summary>
        private string _stPrevDialog;

        public InputOpenDialogControl() {
            InitializeComponent();
            // Only the result table gets a model here, so the Parameters getter returns an empty
            // hashtable until a dialog has been selected.
            _resultTable.Model = new ResultTreeTableModel();
        }

        #region methods

        /// <summary>
        /// The width runs to the right edge of nodeBounds less 40; e.g. nodeBounds X=10 and
        /// Width=500 with a view height of 400 give a size of 470 x 340.
        /// </summary>
        public void InitializeBounds(Rectangle nodeBounds, Rectangle viewBounds){
            Location = new Point(20, 30);
            BorderStyle = BorderStyle.FixedSingle;
            Size = new Size(nodeBounds.X + nodeBounds.Width - 40, viewBounds.Height - 60);
        }
        public void SetPositionOffset(long lPositionOffset, Control control) {
            Debug.Assert(_iecTextEdPositionX != null, "_iecTextEdPositionX != null");
            Debug.Assert(_iecTextEdPositionY != null, "_iecTextEdPositionY != null");
            int nPosition = 0;
            int nLength = 0;
            // The position part holds a focus id in its upper 16 bits and a caret index in its
            // lower 16; e.g. 0x00030005 with two parameters gives focus id 3 and caret 5, and 3 -
            // 2 = 1 then selects the PositionId member with value 1.
            ControlPositionHelper.SplitPosition(lPositionOffset, out nPosition, out nLength);
            int nFocusId = 0;
            nFocusId = (int) ((nPosition & 0xFFFF0000) >> 16);
            nPosition = (int) (nPosition & 0x0000FFFF);
            // Keeps the raw id, before the parameter count is subtracted below.
            _iFocus = nFocusId;
            Focus();
            if (nFocusId < Parameters.Count) {
                // if Parameter row
                SortedList sortedList = new SortedList(Parameters);
                string stParameterName = sortedList.GetKey(nFocusId) as string;
                // The table only receives focus when the parameter has a non-empty string value;
                // no row or caret position is applied.
                if (! string.IsNullOrEmpty(stParameterName) && 
                    Parameters.ContainsKey(stParameterName) &&
                    ! string.IsNullOrEmpty(Parameters[stParameterName] as string)) {
                    _parameterTable.Focus();
                }
            } else {
                nFocusId = nFocusId - Parameters.Count;
                switch ((PositionId)nFocusId) {
                    case PositionId.PositionX:
                        _iecTextEdPositionX.Select(nPosition, nLength);
                        _iecTextEdPositionX.Control.Focus();
                        break;
                    case PositionId.PositionY:
                        _iecTextEdPositionY.Select(nPosition, nLength);
                        _iecTextEdPositionY.Control.Focus();
                        break;
                    case PositionId.DialogName:
                        _cbDialog.Focus();
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// If an X/Y editor holds focus, it becomes the recorded focus; otherwise the last _iFocus
        /// is kept, and only the X/Y cases read a selection, leaving the position and length at 0.
        /// </summary>
        public long GetPositionOffset(Control control) {
            Debug.Assert(_iecTextEdPositionX != null, "_iecTextEdPositionX != null");
            Debug.Assert(_iecTextEdPositionY != null, "_iecTextEdPositionY != null");

            int nPosition = 0;
            int nLength = 0;
            if (_iecTextEdPositionX.Control.ContainsFocus) {
                _iFocus = (int) PositionId.PositionX;
            } else if (_iecTextEdPositionY.Control.ContainsFocus) {
                _iFocus = (int) PositionId.PositionY;
            }
            switch ((PositionId)_iFocus) {
                case PositionId.PositionX:
                    nPosition = _iecTextEdPositionX.SelectionStart;
                    nLength = _iecTextEdPositionX.SelectionLength;
                    break;
                case PositionId.PositionY:
                    nPosition = _iecTextEdPositionY.SelectionStart;
                    nLength = _iecTextEdPositionY.SelectionLength;
                    break;
                case PositionId.DialogName:
                    break;
                default:
                    break;
            }
            // A start of -1 would be subtracted from the shifted focus id in the sum below and
            // change its upper bits.
            if (nPosition == -1) {
                nPosition = 0;
            }
            // For example, focus 1 with caret 7 gives (1 << 16) + 7 = 65543 as the position part.
            return ControlPositionHelper.CombinePosition(((_iFocus << 16) + nPosition), nLength);
        }
        #endregion

        #region public properties
        /// <summary>
        /// Gets and sets the dialog object which shall be opened
        /// </summary>
        public string Dialog {
            get {
                if (_cbDialog.SelectedItem != null) {
                    return _cbDialog.SelectedItem.ToString();
                } else {
                    return string.Empty;
                }
            }
            // Every item is compared, so with duplicate names the last match is selected. An empty
            // or null value with no match selects the first item, while an unknown non-empty name
            // leaves the selection unchanged. Changing SelectedIndex runs
            // _cbDialog_SelectedIndexChanged.
            set {
                string stDialog = value == null ? string.Empty : value.ToString();
                bool bFound = false;
                for (int i = 0; i < _cbDialog.Items.Count; i++) {
                    if (_cbDialog.Items[i].ToString().Equals(stDialog)) {
                        _cbDialog.SelectedIndex = i;
                        bFound = true;
                    }
                }
                if (! bFound && string.IsNullOrEmpty(stDialog) && _cbDialog.Items.Count > 0) {
                    _cbDialog.SelectedIndex = 0;
                }
            }
        }
        /// <summary>
        /// Gets and sets the parameters which shall be used by the dialog
        /// </summary>
        internal Hashtable Parameters {
            get {
                // Reads before a dialog is selected get a fresh empty table, and the setter drops
                // writes in that state.
                if (_parameterTable.Model is DialogParameterTreeTableModel) {
                    return ((DialogParameterTreeTableModel)_parameterTable.Model).Parameters;
                }
                return new Hashtable();
            }
            set {
                if (_parameterTable.Model is DialogParameterTreeTableModel) {
                    ((DialogParameterTreeTableModel)_parameterTable.Model).Parameters = value;
                }
            }
        }

        /// <summary>
        /// Gets and sets the result value hashtable
        /// </summary>
        internal Hashtable ResultValues {
            get {
                // Results count only when the loaded dialog has output parameters; otherwise an
                // empty table is returned.
                if (_resultTable.Model is ResultTreeTableModel && _parameterTable.Model is DialogParameterTreeTableModel) {
                    if(((DialogParameterTreeTableModel)_parameterTable.Model).HasOutputParameters) {
                        return ((ResultTreeTableModel)_resultTable.Model).Selected;
                    }    
                    return new Hashtable();
                }
                return new Hashtable();
            }
            set {
                if (_resultTable.Model is ResultTreeTableModel) {
                    ((ResultTreeTableModel)_resultTable.Model).Selected = value;
                }
            }
        }

        /// <summary>
        /// Gets the result values are configured sufficiently
        /// </summary>
        internal bool OutputParametersConfigured {
            get {
                // False while no dialog parameter model is loaded.
                return _parameterTable.Model is DialogParameterTreeTableModel && ((DialogParameterTreeTableModel)_parameterTable.Model).OutputParametersConfigured;
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Order matters: save the old dialog's values, build the new model, clear the result
        /// selection, then restore any values saved earlier for the new dialog.
        /// </summary>
        private void _cbDialog_SelectedIndexChanged(object sender, EventArgs e) {
            object selectedDialog = _cbDialog.SelectedItem;
            if (selectedDialog != null) {
                string stDialog = selectedDialog.ToString();
                if (! string.IsNullOrEmpty(stDialog)) {
                    // Save old parameter values
                    if (! string.IsNullOrEmpty(_stPrevDialog)) {
                        // Dictionary.Add throws on an existing key, so an older entry is removed
                        // first.
                        if (_configuration.ContainsKey(_stPrevDialog)) {
                            _configuration.Remove(_stPrevDialog);
                        }
                        DialogConfiguration dialogConfiguration = new DialogConfiguration();
                        // Read before the model is replaced below, so these come from the previous
                        // dialog's model.
                        dialogConfiguration.Parameters = Parameters;
                        dialogConfiguration.ResultValues = ResultValues;
                        _configuration.Add(_stPrevDialog, dialogConfiguration);
                    }

                    // Initialize parameter and result tables
                    IVisualInterfaceVariable[] parameters = Utilities.DetermineDialogParameters(stDialog, _nProjectHandle, _gdCallingObject);
                    Debug.Assert(parameters != null);
                    DialogParameterTreeTableModel model = new DialogParameterTreeTableModel(parameters, _gdCallingObject, _nProjectHandle);
                    _parameterTable.Model = model;
                    // An empty parameter table is hidden, and the result table and its label are
                    // shown only for dialogs with output parameters.
                    _parameterTable.Visible = (model.RowCount > 0) ? true : false;
                    _resultTable.Visible = model.HasOutputParameters;
                    _lblUpdate.Visible = model.HasOutputParameters;
                    // Clears selected results so values picked for the previous dialog do not
                    // carry over.
                    if (_resultTable.Model != null) {
                        ((ResultTreeTableModel)_resultTable.Model).Selected = new Hashtable();
                    }

                    // Restore old parameter values
                    if (_configuration.ContainsKey(stDialog)) {
                        DialogConfiguration dialogConfiguration = _configuration[stDialog];
                        Parameters = dialogConfiguration.Parameters;
                        ResultValues = dialogConfiguration.ResultValues;
                    }
                    _stPrevDialog = stDialog;
                }
            }
        }

        #region IECTextEditor stuff

        /// <summary>
        /// Same as the three-argument overload without reloading the dialog list.
        /// </summary>
        internal void InitializeIntellisense(int nProjectHandle, Guid gdObject) {
            InitializeIntellisense(nProjectHandle, gdObject, false);
        }

        internal void InitializeIntellisense(int nProjectHandle, Guid gdObject, bool bInit) {
            _nProjectHandle = nProjectHandle;
            _gdCallingObject = gdObject;
            if (bInit) {
                // Numpad and keypad dialogs are excluded; if the search finds nothing, the
                // existing combo items stay.
                string[] dialogs = Utilities.GetAllDialogs(nProjectHandle, gdObject,
                        DialogSearchType.AllWithoutNumpadsKeypads);
                if (dialogs.Length > 0) {
                    _cbDialog.Items.Clear();
                    _cbDialog.Items.AddRange(dialogs);
                }
            }
            // The editor of column index 2 receives the calling object and project handle when it
            // is a SingleLineIECCellEditor.
            if (_parameterTable.Model != null && 2 <= _parameterTable.Model.ColumnCount) {
                ITreeTableViewEditor editor = _parameterTable.Model.GetColumnEditor(2);
                if (editor != null && editor is SingleLineIECCellEditor) {
                    ((SingleLineIECCellEditor)editor).Initialize(_gdCallingObject, _nProjectHandle);
                }
            }
            // Each text box and button pair is replaced only once, so the expression categories
            // come from the first call, while the callback reads the current fields.
            if (_iecTextEdPositionX == null) {
                _iecTextEdPositionX = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(_tbPositionX, _btPositionX,
                    CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, gdObject),
                    EditorIntellisenseCallback, nProjectHandle, gdObject);
                _nProjectHandle = nProjectHandle;
                _gdCallingObject = gdObject;
            }
            if (_iecTextEdPositionY == null) {
                _iecTextEdPositionY = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(_tbPositionY, _btPositionY,
                    CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, gdObject),
                    EditorIntellisenseCallback, nProjectHandle, gdObject);
                _nProjectHandle = nProjectHandle;
                _gdCallingObject = gdObject;
            }
        }

        /// <summary>
        /// IntellisenseCallback for text editors.
        /// </summary>
        private void EditorIntellisenseCallback(string stAccessPath, out System.Drawing.Icon[] icons, out string[] texts, 
            out string[] descriptions, out bool bIncludeKeywordsIfAppropriate) {
            // Reads the fields at call time, so it follows the most recent InitializeIntellisense
            // call.
            InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, 
                _nProjectHandle, _gdCallingObject, false, null);
        }

        #endregion

        #region ColWidths accepted for Parametertable only
        /// <summary>
        /// Restores the widths captured in BeforeEdit, as far as the shorter of the two column
        /// counts reaches, so an edit does not change the layout.
        /// </summary>
        private void _parameterTable_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e) {
            if (_iColWidths != null && _parameterTable.Columns != null && 0 < _parameterTable.Columns.Count) {
                int nMinLength = Math.Min(_parameterTable.Columns.Count, _iColWidths.Length);
                for (int i = 0; i < nMinLength; i++) {
                    _parameterTable.Columns[i].Width = _iColWidths[i];
                }
            }
        }

        // Reread ColWidths for Parametertable only
        private void _parameterTable_BeforeEdit(object sender, TreeTableViewEditEventArgs e) {
            // Cleared first so that stale widths are not reapplied when the table has no columns.
            _iColWidths = null;
            if (_parameterTable.Columns != null && 0 < _parameterTable.Columns.Count) {
                _iColWidths = new int[_parameterTable.Columns.Count];
                for (int i = 0; i < _parameterTable.Columns.Count; i++) {
                    _iColWidths[i] = _parameterTable.Columns[i].Width;
                }
            }
        }
        #endregion

        /// <summary>
        /// Setting Checked to its current value raises no CheckedChanged, so the mutual updates of
        /// the two radio buttons settle after one round.
        /// </summary>
        private void _rbCentered_CheckedChanged(object sender, EventArgs e) {
            UpdateControlStates(_rbCentered.Checked);
        }

        private void _rbPosition_CheckedChanged(object sender, EventArgs e) {
            UpdateControlStates(!_rbPosition.Checked);
        }

        /// <summary>
        /// The X/Y text boxes and buttons are enabled only in explicit position mode.
        /// </summary>
        private void UpdateControlStates(bool bCentered) {
            _rbCentered.Checked = bCentered;
            _rbPosition.Checked = !bCentered;
            _tbPositionX.Enabled = _rbPosition.Checked;
            _btPositionX.Enabled = _rbPosition.Checked;
            _tbPositionY.Enabled = _rbPosition.Checked;
            _btPositionY.Enabled = _rbPosition.Checked;
        }
        #region public properties
        public bool OpenCentered {
            get { return _rbCentered.Checked; }
            set {
                UpdateControlStates(value);
            }
        }

        public bool OpenModal {
            get { return _cbModal.Checked; }
            set {
                _cbModal.Checked = value;
            }
        }
        /// <summary>
        /// Once the IEC editor exists its text wins; the setter writes both, turning null into an
        /// empty string.
        /// </summary>
        public string PositionX {
            get {
                if (_iecTextEdPositionX != null) {
                    return _iecTextEdPositionX.Text;
                }
                return _tbPositionX.Text;
            }
            set {
                _tbPositionX.Text = value == null ? string.Empty : value;
                if (_iecTextEdPositionX != null) {
                    _iecTextEdPositionX.Text = _tbPositionX.Text;
                }
            }
        }
        public string PositionY {
            get {
                if (_iecTextEdPositionY != null) {
                    return _iecTextEdPositionY.Text;
                }
                return _tbPositionY.Text;
            }
            set {
                _tbPositionY.Text = value == null ? string.Empty : value;
                if (_iecTextEdPositionY != null) {
                    _iecTextEdPositionY.Text = _tbPositionY.Text;
                }
            }
        }
        #endregion
        /// <summary>
        /// The width stops 5 pixels before the button; e.g. a text box at X=80 and a button at
        /// X=300 give an editor width of 215.
        /// </summary>
        private void InputOpenDialogControl_SizeChanged(object sender, EventArgs e)
        {
            /* properly adjust the underlying singleline iec-text editor, because this control isn't resized with the parent control */
            if (_iecTextEdPositionX != null)
            {
                _iecTextEdPositionX.Bounds = new Rectangle(
                    _tbPositionX.Bounds.X,
                    _tbPositionX.Bounds.Y,
                    _btPositionX.Bounds.X - _tbPositionX.Bounds.X - 5,
                    _tbPositionX.Bounds.Height);
            }
            if (_iecTextEdPositionY != null)
            {
                _iecTextEdPositionY.Bounds = new Rectangle(
                    _tbPositionY.Bounds.X,
                    _tbPositionY.Bounds.Y,
                    _btPositionY.Bounds.X - _tbPositionY.Bounds.X - 5,
                    _tbPositionY.Bounds.Height);
            }
        }

        #endregion

    }
    #endregion
}
