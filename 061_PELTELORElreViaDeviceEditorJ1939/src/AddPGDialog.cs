/*
 * Shows a dialog that lets the user pick parameter groups from an installed J1939 database, or
 * define one custom group. On the first tab, the database combobox sets DatabasePath, which
 * reopens the data access object. Typing in the search box is delayed by a timer, and SearchPGs
 * then runs the query and signal loading on worker tasks. FillTreeTable applies the broadcast/P2P
 * filter and installs a fresh tree model; tree selection fills _selectedPGs. On the second tab,
 * controls bound to a CustomPGModel gate the OK button through its Error text, and callers read
 * the outcome through GetSelectedPGs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using _3S.ElreVia.Core.OnlineHelp;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditorJ1939.ManagerPages;
using System.Threading.Tasks;
using System.Threading;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// Implements the add PG dialog.
    /// </summary>
    public class AddPGDialog : Form, IHasAssociatedOnlineHelpTopic2
    {
        /// <summary>
        /// Win32 edit-control message sent in AddPGDialog_Load to show placeholder text in the
        /// empty search box.
        /// </summary>
        private const uint EM_SETCUEBANNER = 0x1501;

        /// <summary>
        /// Owns the database connection for the current DatabasePath; it is replaced and disposed
        /// whenever the path changes, and again in Dispose.
        /// </summary>
        private DAOFactory _factory;
        private IPGDAO _pgDAO;
        /// <summary>
        /// Tree model for the latest finished search; it is null right after a database switch
        /// until a search completes.
        /// </summary>
        private PGSelectModel _model;
        /// <summary>
        /// True when picking transmitted groups; it chooses the help topic and which filter radio
        /// buttons are allowed.
        /// </summary>
        private bool _bTxPGs;
        /// <summary>
        /// Applied only in FillTreeTable, so the database query itself never depends on it.
        /// </summary>
        private FilterType _filter;

        public bool LocalDevice { get; }

        private enum FilterType { ALL, P2P, BROADCAST };

        /// <summary>
        /// Result handed to the caller; rebuilt on every tree selection change, or replaced by the
        /// custom PG when OK is clicked on the second tab.
        /// </summary>
        List<ParameterGroup> _selectedPGs = new List<ParameterGroup>();
        /// <summary>
        /// True while the database tab is active; when false, OK enablement follows the custom
        /// model's validation instead of the tree selection.
        /// </summary>
        bool _bFromDatabase = true;

        CustomPGModel _CustomPGModel = new CustomPGModel();

        private List<DatabaseNode> _databases;
        private string _databasePath;

        /// <summary>
        /// Incremented per started search so that a slower, older search whose result arrives late
        /// is discarded.
        /// </summary>
        uint _searchId;
        /// <summary>
        /// Together with _lastSearchDatabase, it lets SearchPGs skip a query whose text and
        /// database match the last completed one.
        /// </summary>
        string _lastSearchString;
        string _lastSearchDatabase;
        System.Windows.Forms.Timer _typingTimer;
        /// <summary>
        /// Replaced on each search after cancelling the previous one, so only the newest search
        /// keeps a live token.
        /// </summary>
        CancellationTokenSource _tokenSource = new CancellationTokenSource();

        private IContainer components;
        private TabControl _tabControl;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private TreeTableView _PGTreeTable;
        private TextBox _tbSearch;
        private Button _btOK;
        private Button _btCancel;
        private SplitContainer splitContainer1;
        private RichTextBox _Description;
        private RadioButton _rbP2P;
        private RadioButton _rbBroadcast;
        private RadioButton _rbAll;
        private GroupBox _gbFilter;
        private Label label3;
        private NumericUpDown _numPDUFormat;
        private Label label2;
        private NumericUpDown _numPDUSpec;
        private Label label1;
        private NumericUpDown _numPGN;
        private Label label6;
        private GroupBox groupBox1;
        private Label label7;
        private GroupBox groupBox2;
        private Label label9;
        private RichTextBox _tbDesc;
        private Label label8;
        private NumericUpDown _numPrio;
        private Label label5;
        private Label label4;
        private NumericUpDown _numLength;
        private TextBox _tbName;
        private NumericUpDown _numReserved;
        private NumericUpDown _numDatapage;
        private BindingSource _AddPGBinding;
        private ErrorProvider _errorProvider;
        private ComboBox _cmbDatabase;
        private Label label10;
        private ErrorProvider _infoProvider;

        #region Online help

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// The list from GetOnlineHelpUrls always holds exactly one entry, so MoveNext succeeds and
        /// Current is that URL.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            using (var url = GetOnlineHelpUrls().GetEnumerator())
            {
                url.MoveNext();
                return url.Current;
            }
        }

        public IEnumerable<string> GetOnlineHelpUrls()
        {
            return new List<string>() { _bTxPGs ? @"core_canbus_configuration_editor.chm::/_can_edt_j1939_ecu_txsignals.htm" : @"core_canbus_configuration_editor.chm::/_can_edt_j1939_ecu_rxsignals.htm" };
        }

        #endregion // Online help

        public string DatabasePath
        {
            get
            {
                return _databasePath;
            }
            set
            {
                // The inequality check also ends the re-entry caused by UpdateDatabaseCombobox,
                // whose index change calls back into this setter with a path that then matches.
                if (_databasePath != value)
                {
                    _databasePath = value;
                    // The old DAO and factory are released before the new ones are created, so
                    // only one connection is open at a time.
                    _pgDAO?.Close();
                    _factory?.Dispose();
                    _factory = DAOFactory.GetDaoFactory(_databasePath);
                    // A factory without a connection means the file could be found but not opened
                    // as a supported database; a null factory shows no error and leaves _pgDAO
                    // null, so SearchPGs does nothing.
                    if (_factory != null && _factory.Connection == null)
                    {
                        _errorProvider.SetIconPadding(_cmbDatabase, 3);
                        _errorProvider.SetError(_cmbDatabase, Strings.DatabaseNotSupported);
                    }
                    else
                        _errorProvider.SetError(_cmbDatabase, string.Empty);
                    _pgDAO = _factory?.GetPgDao();
                    // Dropping the model makes the next search rebuild the tree from the new
                    // database; the tree keeps its old model until then.
                    _model = null;
                    _Description.Text = string.Empty;
                    UpdateDatabaseCombobox();
                }
            }
        }

        public AddPGDialog(string databasePath, bool bLocalDevice, bool bTxPGs)
        {
            InitializeComponent();

            LocalDevice = bLocalDevice;

            _CustomPGModel.Tx = bTxPGs; // Here, not in binding, otherwise dialog will be initialised too late, see NetworkEditor.cs
            _CustomPGModel.SetLocalDevice(bLocalDevice);

            ((ISupportInitialize)_AddPGBinding).BeginInit();
            _bTxPGs = bTxPGs;
            // Setting the path here runs no search yet, because SearchPGs requires a created
            // handle; the first search comes from AddPGDialog_Shown.
            DatabasePath = databasePath;
            _AddPGBinding.DataSource = _CustomPGModel;
            ((ISupportInitialize)_AddPGBinding).EndInit();
            _CustomPGModel.PropertyChanged += new PropertyChangedEventHandler(_CustomPGModel_PropertyChanged);

            // Received groups are limited to P2P, transmitted groups of other nodes to broadcast,
            // and only the local device may switch filters. Checking a radio button raises
            // rbFilterTypeChanged, which records the filter.
            if (!_bTxPGs)
            {
                _rbP2P.Checked = true;
                _gbFilter.Enabled = false;
            }
            else
            {
                if (LocalDevice) // Local node
                {
                    _rbAll.Checked = true;
                    _gbFilter.Enabled = true;
                }
                else // All other nodes
                {
                    _rbBroadcast.Checked = true;
                    _gbFilter.Enabled = false;
                }
            }
        }

        private void UpdateDatabaseCombobox()
        {
            _databases = J1939Helper.GetDatabases();
            // Clearing resets SelectedIndex to -1, so the assignment below always raises
            // SelectedIndexChanged, which reassigns DatabasePath and starts a search.
            _cmbDatabase.Items.Clear();
            _cmbDatabase.Items.AddRange(_databases.Select(database => database.DisplayName).ToArray());
            var databaseCombo = _databases.FirstOrDefault(database => database.FilePath.Equals(_databasePath, StringComparison.InvariantCultureIgnoreCase));
            if (databaseCombo != null)
                _cmbDatabase.SelectedIndex = _databases.IndexOf(databaseCombo);
            else
            {
                // When the current path is not installed, the first database is selected, so
                // DatabasePath switches to that database's file.
                if (_databases.Any())
                    _cmbDatabase.SelectedIndex = 0;
            }
            _infoProvider.SetIconPadding(_cmbDatabase, 3);
            _infoProvider.SetError(_cmbDatabase, !_databases.Any() ? Strings.NoDatabaseInstalled : string.Empty);
        }

        void _CustomPGModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_bFromDatabase)
            {
                // On the custom tab, OK is enabled only while the model reports no validation
                // error, rechecked on every bound property change.
                _btOK.Enabled = string.IsNullOrEmpty(_CustomPGModel.Error);
            }
        }

        /// <summary>
        /// Returns a list of selected Parameter groups.
        /// </summary>
        /// <returns></returns>
        public List<ParameterGroup> GetSelectedPGs()
        {
            return _selectedPGs;
        }

        #region Event handler

        private void PGTreeTable_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Does nothing before the first search has produced a model.
            _model?.SortByColumn(e.Column);
        }

        /// <summary>
        /// Save all selected PG.
        /// </summary>
        private void PGTreeTable_SelectionChanged(object sender, EventArgs e)
        {
            bool bEnabled = false;
            _selectedPGs.Clear();
            _Description.Text = string.Empty;
            if (_PGTreeTable.SelectedNodes.Count > 0)
            {
                foreach (TreeTableViewNode node in _PGTreeTable.SelectedNodes)
                {
                    // Only PGNode rows count toward the result and enable OK; selecting only
                    // PgnSubNode rows leaves OK disabled but can still show a description.
                    PGNode pg = _PGTreeTable.GetModelNode(node) as PGNode;
                    if (pg != null)
                    {
                        _selectedPGs.Add(pg.ItemData);
                        bEnabled = true;
                    }
                }
                // Show description
                if (_PGTreeTable.SelectedNodes.Count == 1)
                {
                    var selectedNode = _PGTreeTable.GetModelNode(_PGTreeTable.SelectedNodes[0]);
                    PGNode pgNode = selectedNode as PGNode;
                    if (pgNode != null)
                    {
                        _Description.Text = pgNode.ItemData.sDescription;
                    }
                    else
                    {
                        PgnSubNode subNode = selectedNode as PgnSubNode;
                        if (subNode != null)
                        {
                            _Description.Text = subNode.ItemData.sDescription;
                        }
                    }
                }
            }
            _btOK.Enabled = bEnabled;
        }

        private void AddPGDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            _numPGN.Focus(); // To fix #49023.
        }

        /// <summary>
        /// Distribute the column widths of the tree table
        /// </summary>
        private void AdjustColumns()
        {
            _PGTreeTable.DistributeColumnWidths(new int[] { 3, 10, 10 });
        }

        /// <summary>
        /// A group is kept when the filter allows its type and it has a signal list. For example,
        /// with the P2P filter a BROADCAST group is skipped, and with ALL only groups whose
        /// SignalList is null are dropped.
        /// </summary>
        private void FillTreeTable(List<ParameterGroup> list)
        {
            _model = new PGSelectModel(_PGTreeTable);
            foreach (var pg in list)
                if (!(_filter == FilterType.BROADCAST && pg.Type != ParameterGroup.PGType.BROADCAST) &&
                   !(_filter == FilterType.P2P && pg.Type != ParameterGroup.PGType.P2P) &&
                    pg.SignalList != null)
                    _model.AddPGNode(pg);
            SetModel();
        }

        private void SetModel()
        {
            try
            {
                // EndUpdate in finally keeps the tree from staying in update mode if setting the
                // model or sizing the columns throws.
                _PGTreeTable.BeginUpdate();
                _PGTreeTable.Model = _model;
                AdjustColumns();
            }
            finally
            {
                _PGTreeTable.EndUpdate();
            }
        }

        private async Task SearchPGs(string stText)
        {
            // The handle check keeps constructor-time calls from searching, and the last-search
            // check skips repeats. An empty text loads every group; otherwise a LIKE pattern
            // wrapped in % matches the text anywhere.
            if (IsHandleCreated && _pgDAO != null && (_lastSearchString != stText || _lastSearchDatabase != DatabasePath))
            {
                // Example: typing "ab" starts search 1, then "abc" starts search 2 and cancels
                // token 1; when search 1 finishes, its id no longer equals _searchId, so its list
                // never reaches the tree.
                uint mySearchId = ++_searchId;
                _tokenSource.Cancel();
                _tokenSource = new CancellationTokenSource();
                var list = new List<ParameterGroup>();
                try
                {
                    await Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            // Errors from the query are swallowed, so a failing database yields an
                            // empty list and clears the tree.
                            list = !string.IsNullOrEmpty(stText) ? _pgDAO.FindByText("%" + stText + "%") : _pgDAO.GetAllPGs();
                        }
                        catch
                        { }
                    }
                    , _tokenSource.Token);

                    if (!_tokenSource.IsCancellationRequested)
                    {
                        await Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                _pgDAO.LoadSignalRelations(list);
                            }
                            catch
                            { }
                        }
                        , _tokenSource.Token);
                    }
                }
                catch
                {
                    return;
                }
                if (mySearchId == _searchId && !_tokenSource.IsCancellationRequested)
                {
                    _lastSearchString = stText;
                    _lastSearchDatabase = DatabasePath;
                    FillTreeTable(list);
                }
            }
        }

        private void _tabControl_Selected(object sender, TabControlEventArgs e)
        {
            // Any tab other than the first switches to custom mode and empties the selection, so
            // OK cannot return stale database groups.
            if (e.Action == TabControlAction.Selected && e.TabPageIndex != 0)
            {
                _btOK.Enabled = string.IsNullOrEmpty(_CustomPGModel.Error);
                _bFromDatabase = false;
                _selectedPGs.Clear();
            }
            else
            {
                _bFromDatabase = true;
                // Returning to the database tab rebuilds the selection and OK state from the
                // tree's current selection.
                PGTreeTable_SelectionChanged(this, null);
            }
        }

        private async void rbFilterTypeChanged(object sender, EventArgs e)
        {
            FilterType newFilter = FilterType.ALL;
            if (_rbBroadcast.Checked)
                newFilter = FilterType.BROADCAST;
            else if (_rbP2P.Checked)
                newFilter = FilterType.P2P;
            else if (_rbAll.Checked)
                newFilter = FilterType.ALL;
            if (newFilter != _filter)
            {
                _filter = newFilter;
                // Clearing the last search text forces SearchPGs to rerun, since the filter is not
                // part of its skip check.
                _lastSearchString = null;
                await SearchPGs(_tbSearch.Text);
            }
        }

        private void _btOK_Click(object sender, EventArgs e)
        {
            if (!_bFromDatabase)
            {
                _selectedPGs.Clear();
                // In database mode the list already holds the tree selection; the button's
                // DialogResult then closes the dialog.
                _selectedPGs.Add(_CustomPGModel.PG);
            }
        }

        private void _tbSearch_Enter(object sender, EventArgs e)
        {
            // Enter in the search box must not press OK and close the dialog; the default button
            // returns on Leave.
            AcceptButton = null;
        }

        private void _tbSearch_Leave(object sender, EventArgs e)
        {
            AcceptButton = _btOK;
        }

        private void _tbDesc_Enter(object sender, EventArgs e)
        {
            AcceptButton = null;
        }

        private void _tbDesc_Leave(object sender, EventArgs e)
        {
            AcceptButton = _btOK;
        }

        private async void _cmbDatabase_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Goes through the DatabasePath setter, which reopens the connection only when the
            // path differs.
            DatabasePath = _databases[_cmbDatabase.SelectedIndex].FilePath;
            await SearchPGs(_tbSearch.Text);
        }

        private void _tbSearch_TextChanged(object sender, EventArgs e)
        {
            if (_typingTimer == null)
            {
                // Each keystroke restarts this 300 ms WinForms timer, so the search runs once
                // typing pauses for that long.
                _typingTimer = new System.Windows.Forms.Timer() { Interval = 300 };
                _typingTimer.Tick += HandleTypingTimerTimeout;
            }
            _typingTimer.Stop();
            _typingTimer.Start();
        }

        private async void HandleTypingTimerTimeout(object sender, EventArgs e)
        {
            _typingTimer.Stop();
            await SearchPGs(_tbSearch.Text);
        }

        private async void AddPGDialog_Shown(object sender, EventArgs e)
        {
            // Installs the current model, which may be null, before the first search fills the
            // tree.
            SetModel();
            await SearchPGs(_tbSearch.Text);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Stopping the timer keeps a pending tick from starting a search on a form whose
            // handle is gone.
            _typingTimer?.Stop();
            _PGTreeTable.Model = null; // #32776: After clearing model the tooltips are destroyed.
            base.OnHandleDestroyed(e);
        }

        #endregion Event handler

        private void AddPGDialog_Load(object sender, EventArgs e)
        {
            ControlsHelper.SendMessage(_tbSearch.Handle, EM_SETCUEBANNER, 0, Strings.SearchCuePg);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // The database connection is released after the components, and the typing timer is
            // disposed separately because it is not in the components container.
            _pgDAO?.Close();
            _pgDAO = null;
            _factory?.Dispose();
            _factory = null;
            _typingTimer?.Stop();
            _typingTimer?.Dispose();
            _typingTimer = null;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the two tabs and wires the events. The custom-tab controls are bound to
        /// _AddPGBinding with OnPropertyChanged updates, and _errorProvider reads errors from that
        /// binding. The bounds are: Priority 0–7, Length 1–1785, PGN 0–262143, PDU format and
        /// specific 0–255, Datapage and Reserved 0–1.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddPGDialog));
            this._tabControl = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this._cmbDatabase = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this._gbFilter = new System.Windows.Forms.GroupBox();
            this._rbAll = new System.Windows.Forms.RadioButton();
            this._rbP2P = new System.Windows.Forms.RadioButton();
            this._rbBroadcast = new System.Windows.Forms.RadioButton();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._PGTreeTable = new _3S.ElreVia.Controls.Controls.TreeTableView();
            this._Description = new System.Windows.Forms.RichTextBox();
            this._tbSearch = new System.Windows.Forms.TextBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this._tbDesc = new System.Windows.Forms.RichTextBox();
            this._AddPGBinding = new System.Windows.Forms.BindingSource(this.components);
            this.label8 = new System.Windows.Forms.Label();
            this._numPrio = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._numLength = new System.Windows.Forms.NumericUpDown();
            this._tbName = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._numReserved = new System.Windows.Forms.NumericUpDown();
            this._numDatapage = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this._numPGN = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this._numPDUSpec = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this._numPDUFormat = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this._btOK = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._infoProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._tabControl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this._gbFilter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._AddPGBinding)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numPrio)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numLength)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numReserved)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numDatapage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numPGN)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numPDUSpec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numPDUFormat)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._infoProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _tabControl
            // 
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Controls.Add(this.tabPage1);
            this._tabControl.Controls.Add(this.tabPage2);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this._tabControl_Selected);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this._cmbDatabase);
            this.tabPage1.Controls.Add(this.label10);
            this.tabPage1.Controls.Add(this._gbFilter);
            this.tabPage1.Controls.Add(this.splitContainer1);
            this.tabPage1.Controls.Add(this._tbSearch);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // _cmbDatabase
            // 
            this._cmbDatabase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbDatabase.FormattingEnabled = true;
            resources.ApplyResources(this._cmbDatabase, "_cmbDatabase");
            this._cmbDatabase.Name = "_cmbDatabase";
            this._cmbDatabase.SelectedIndexChanged += new System.EventHandler(this._cmbDatabase_SelectedIndexChanged);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // _gbFilter
            // 
            this._gbFilter.Controls.Add(this._rbAll);
            this._gbFilter.Controls.Add(this._rbP2P);
            this._gbFilter.Controls.Add(this._rbBroadcast);
            resources.ApplyResources(this._gbFilter, "_gbFilter");
            this._gbFilter.Name = "_gbFilter";
            this._gbFilter.TabStop = false;
            // 
            // _rbAll
            // 
            resources.ApplyResources(this._rbAll, "_rbAll");
            this._rbAll.Name = "_rbAll";
            this._rbAll.TabStop = true;
            this._rbAll.UseVisualStyleBackColor = true;
            this._rbAll.CheckedChanged += new System.EventHandler(this.rbFilterTypeChanged);
            // 
            // _rbP2P
            // 
            resources.ApplyResources(this._rbP2P, "_rbP2P");
            this._rbP2P.Name = "_rbP2P";
            this._rbP2P.TabStop = true;
            this._rbP2P.UseVisualStyleBackColor = true;
            this._rbP2P.CheckedChanged += new System.EventHandler(this.rbFilterTypeChanged);
            // 
            // _rbBroadcast
            // 
            resources.ApplyResources(this._rbBroadcast, "_rbBroadcast");
            this._rbBroadcast.Name = "_rbBroadcast";
            this._rbBroadcast.TabStop = true;
            this._rbBroadcast.UseVisualStyleBackColor = true;
            this._rbBroadcast.CheckedChanged += new System.EventHandler(this.rbFilterTypeChanged);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._PGTreeTable);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this._Description);
            // 
            // _PGTreeTable
            // 
            this._PGTreeTable.AllowColumnReorder = false;
            this._PGTreeTable.AutoRestoreSelection = true;
            resources.ApplyResources(this._PGTreeTable, "_PGTreeTable");
            this._PGTreeTable.BackColor = System.Drawing.SystemColors.Window;
            this._PGTreeTable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._PGTreeTable.DoNotShrinkColumnsAutomatically = true;
            this._PGTreeTable.ForceFocusOnClick = false;
            this._PGTreeTable.GridLines = true;
            this._PGTreeTable.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._PGTreeTable.HideSelection = false;
            this._PGTreeTable.ImmediateEdit = false;
            this._PGTreeTable.Indent = 20;
            this._PGTreeTable.KeepColumnWidthsAdjusted = false;
            this._PGTreeTable.Model = null;
            this._PGTreeTable.MultiSelect = true;
            this._PGTreeTable.Name = "_PGTreeTable";
            this._PGTreeTable.NoSearchStrings = true;
            this._PGTreeTable.OnlyWhenFocused = false;
            this._PGTreeTable.OpenEditOnDblClk = false;
            this._PGTreeTable.ReadOnly = false;
            this._PGTreeTable.Scrollable = true;
            this._PGTreeTable.ShowLines = true;
            this._PGTreeTable.ShowPlusMinus = true;
            this._PGTreeTable.ShowRootLines = true;
            this._PGTreeTable.ToggleOnDblClk = false;
            this._PGTreeTable.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.PGTreeTable_ColumnClick);
            this._PGTreeTable.SelectionChanged += new System.EventHandler(this.PGTreeTable_SelectionChanged);
            // 
            // _Description
            // 
            resources.ApplyResources(this._Description, "_Description");
            this._Description.Name = "_Description";
            this._Description.ReadOnly = true;
            // 
            // _tbSearch
            // 
            resources.ApplyResources(this._tbSearch, "_tbSearch");
            this._tbSearch.Name = "_tbSearch";
            this._tbSearch.TextChanged += new System.EventHandler(this._tbSearch_TextChanged);
            this._tbSearch.Enter += new System.EventHandler(this._tbSearch_Enter);
            this._tbSearch.Leave += new System.EventHandler(this._tbSearch_Leave);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox2);
            this.tabPage2.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this._tbDesc);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this._numPrio);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this._numLength);
            this.groupBox2.Controls.Add(this._tbName);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // _tbDesc
            // 
            resources.ApplyResources(this._tbDesc, "_tbDesc");
            this._tbDesc.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._AddPGBinding, "Description", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._tbDesc.Name = "_tbDesc";
            this._tbDesc.Enter += new System.EventHandler(this._tbDesc_Enter);
            this._tbDesc.Leave += new System.EventHandler(this._tbDesc_Leave);
            // 
            // _AddPGBinding
            // 
            this._AddPGBinding.DataSource = typeof(CustomPGModel);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // _numPrio
            // 
            this._numPrio.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._AddPGBinding, "Priority", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numPrio, "_numPrio");
            this._numPrio.Maximum = new decimal(new int[] { 7, 0, 0, 0 });
            this._numPrio.Name = "_numPrio";
            this._numPrio.Value = new decimal(new int[] { 3, 0, 0, 0 });
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // _numLength
            // 
            this._numLength.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._AddPGBinding, "Length", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numLength, "_numLength");
            this._numLength.Maximum = new decimal(new int[] { 1785, 0, 0, 0 });
            this._numLength.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._numLength.Name = "_numLength";
            this._numLength.Value = new decimal(new int[] { 8, 0, 0, 0 });
            // 
            // _tbName
            // 
            this._tbName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._AddPGBinding, "Name", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._tbName, "_tbName");
            this._tbName.Name = "_tbName";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this._numReserved);
            this.groupBox1.Controls.Add(this._numDatapage);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this._numPGN);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this._numPDUSpec);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this._numPDUFormat);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _numReserved
            // 
            this._numReserved.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._AddPGBinding, "Reserved", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numReserved, "_numReserved");
            this._numReserved.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            this._numReserved.Name = "_numReserved";
            // 
            // _numDatapage
            // 
            this._numDatapage.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._AddPGBinding, "Datapage", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numDatapage, "_numDatapage");
            this._numDatapage.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            this._numDatapage.Name = "_numDatapage";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // _numPGN
            // 
            this._numPGN.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._AddPGBinding, "PGN", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numPGN, "_numPGN");
            this._numPGN.Maximum = new decimal(new int[] { 262143, 0, 0, 0 });
            this._numPGN.Name = "_numPGN";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _numPDUSpec
            // 
            this._numPDUSpec.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._AddPGBinding, "PDUSpecific", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numPDUSpec, "_numPDUSpec");
            this._numPDUSpec.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this._numPDUSpec.Name = "_numPDUSpec";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _numPDUFormat
            // 
            this._numPDUFormat.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._AddPGBinding, "PDUFormat", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numPDUFormat, "_numPDUFormat");
            this._numPDUFormat.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this._numPDUFormat.Name = "_numPDUFormat";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _btOK
            // 
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btOK.Name = "_btOK";
            this._btOK.UseVisualStyleBackColor = true;
            this._btOK.Click += new System.EventHandler(this._btOK_Click);
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            this._btCancel.UseVisualStyleBackColor = true;
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            this._errorProvider.DataSource = this._AddPGBinding;
            // 
            // _infoProvider
            // 
            this._infoProvider.ContainerControl = this;
            resources.ApplyResources(this._infoProvider, "_infoProvider");
            // 
            // AddPGDialog
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.Controls.Add(this._tabControl);
            this.Name = "AddPGDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AddPGDialog_FormClosed);
            this.Load += new System.EventHandler(this.AddPGDialog_Load);
            this.Shown += new System.EventHandler(this.AddPGDialog_Shown);
            this._tabControl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this._gbFilter.ResumeLayout(false);
            this._gbFilter.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._AddPGBinding)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numPrio)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numLength)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numReserved)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numDatapage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numPGN)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numPDUSpec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numPDUFormat)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._infoProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
