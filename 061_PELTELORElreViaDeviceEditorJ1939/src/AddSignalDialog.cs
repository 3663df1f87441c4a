/*
 * Builds a two-page dialog for choosing signals. The first page lists the signal DAO's signals,
 * filtered by the search box; the second page edits one CustomSignalModel through data bindings.
 * Every selection change, page switch and model edit runs UpdateOK, so OK is enabled only when the
 * current page has something to add. After closing, GetSelectedSignals reads from whichever page
 * is selected, and Dispose closes the DAO and the factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// Adds signals to a parameter group: signals of the database found by a search text (first
    /// page, several may be selected), or one user-defined signal (second page, a CustomSignalModel).
    /// </summary>
    public class AddSignalDialog : Form
    {
        private readonly bool _bTxSignals;
        private readonly CustomSignalModel _customSignalModel = new CustomSignalModel();
        private readonly BindingSource _binding = new BindingSource();
        private readonly TabControl _tabControl = new TabControl { Dock = DockStyle.Fill };
        private readonly TreeTableView _signalTable = new TreeTableView { Dock = DockStyle.Fill, MultiSelect = true };
        private readonly TextBox _tbSearch = new TextBox { Dock = DockStyle.Top };
        private readonly Button _btOK = new Button { Text = Strings.OK, DialogResult = DialogResult.OK, Enabled = false };
        private readonly Button _btCancel = new Button { Text = Strings.Cancel, DialogResult = DialogResult.Cancel };
        private DAOFactory _factory;
        private ISignalDAO _signalDAO;
        private SignalSelectModel _model;

        public AddSignalDialog(string databasePath, bool bTxSignals)
        {
            _bTxSignals = bTxSignals;
            Text = Strings.AddSignalTitle;
            Width = 640;
            Height = 480;
            AcceptButton = _btOK;
            CancelButton = _btCancel;

            var fromDatabase = new TabPage(Strings.FromDatabase);
            // WinForms docks controls from the end of the collection backwards. Adding the Fill
            // table before the Top search box lets the box take the top strip first and the table
            // fill the rest. The tab control and the Bottom button bar below follow the same rule.
            fromDatabase.Controls.Add(_signalTable);
            fromDatabase.Controls.Add(_tbSearch);
            var userDefined = new TabPage(Strings.UserDefined);
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            userDefined.Controls.Add(table);
            _tabControl.TabPages.Add(fromDatabase);
            _tabControl.TabPages.Add(userDefined);
            // With right-to-left flow the first button added, Cancel, sits at the far right and OK
            // sits to its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            buttons.Controls.Add(_btCancel);
            buttons.Controls.Add(_btOK);
            Controls.Add(_tabControl);
            Controls.Add(buttons);

            // The data source must be set before AddField builds bindings to _binding. Each
            // binding then writes to the model on every control change, so the model's
            // PropertyChanged handler below re-evaluates OK as the user types.
            _binding.DataSource = _customSignalModel;
            // 524287 is 2^19 − 1, the largest SPN the field accepts.
            AddField(table, Strings.SPN, new NumericUpDown { Maximum = 524287 }, "Value", "SPN");
            AddField(table, Strings.Name, new TextBox(), "Text", "Name");
            AddField(table, Strings.LengthBits, new NumericUpDown { Minimum = 1, Maximum = 64 }, "Value", "BitSize");
            AddField(table, Strings.Description, new TextBox(), "Text", "Description");
            AddField(table, Strings.Unit, new TextBox(), "Text", "Unit");
            AddField(table, Strings.EnableConv, new CheckBox(), "Checked", "Conversion");
            AddField(table, Strings.Scaling, new TextBox(), "Text", "Scaling");
            AddField(table, Strings.Offset, new TextBox(), "Text", "Offset");
            AddField(table, Strings.ByteOrder, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DataSource = _customSignalModel.ByteOrderList, DisplayMember = "Value", ValueMember = "Key" }, "SelectedValue", "BigEndian");
            AddField(table, Strings.DataType, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DataSource = _customSignalModel.DataTypeList, DisplayMember = "Value", ValueMember = "Key" }, "SelectedValue", "DataType");

            // With no path there is no factory, and without a connection there is no DAO. Search
            // then shows an empty table, and OK stays disabled on the first page.
            _factory = string.IsNullOrEmpty(databasePath) ? null : DAOFactory.GetDaoFactory(databasePath);
            _signalDAO = _factory?.Connection != null ? _factory.GetSignalDao() : null;
            _signalTable.SelectionChanged += (s, e) => UpdateOK();
            // Sorting acts on the current _model. Each Search replaces that model, so new results
            // appear unsorted.
            _signalTable.ColumnClick += (s, e) => _model?.SortByColumn(e.Column);
            _tbSearch.TextChanged += (s, e) => Search(_tbSearch.Text);
            _tabControl.SelectedIndexChanged += (s, e) => UpdateOK();
            _customSignalModel.PropertyChanged += (s, e) => UpdateOK();
            // This runs after the handlers are attached, so the table starts with all signals and
            // the OK state is set once.
            Search(string.Empty);
        }

        private void AddField(TableLayoutPanel table, string stLabel, Control control, string stProperty, string stModelProperty)
        {
            table.Controls.Add(new Label { Text = stLabel, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(control);
            control.DataBindings.Add(new Binding(stProperty, _binding, stModelProperty, true, DataSourceUpdateMode.OnPropertyChanged));
        }

        private bool FromDatabase => _tabControl.SelectedIndex == 0;

        /// <summary>
        /// Shows the signals whose name, description or SPN contains the text (all for none).
        /// </summary>
        public void Search(string stText)
        {
            _model = new SignalSelectModel(_signalTable);
            if (_signalDAO != null)
            {
                // The text is wrapped in % so it matches anywhere in a field; an empty text lists
                // every signal instead.
                foreach (Signal signal in string.IsNullOrEmpty(stText) ? _signalDAO.GetAllSignals() : _signalDAO.FindByText("%" + stText + "%"))
                    _model.AddSignalNode(signal);
            }
            _signalTable.Model = _model;
            UpdateOK();
        }

        private void UpdateOK()
        {
            // On the user-defined page OK depends only on the model's Error being empty, whatever
            // the table selection.
            _btOK.Enabled = FromDatabase ? _signalTable.SelectedNodes.Count > 0 : string.IsNullOrEmpty(_customSignalModel.Error);
        }

        /// <summary>
        /// The signals to add: copies of the selected database signals, or the user-defined one.
        /// </summary>
        public List<ConfigSignal> GetSelectedSignals()
        {
            if (!FromDatabase)
                return new List<ConfigSignal> { _customSignalModel.Signal };
            // Nodes that are not SignalNode are dropped, and each kept signal is wrapped in a new
            // ConfigSignal.
            return _signalTable.SelectedNodes.Select(n => _signalTable.GetModelNode(n)).OfType<SignalNode>().Select(n => new ConfigSignal(n.ItemData)).ToList();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The null checks and the null assignments make a second Dispose call skip the
            // closing.
            _signalDAO?.Close();
            _signalDAO = null;
            _factory?.Dispose();
            _factory = null;
        }
    }
}
