/*
 * Shows and edits the settings of one input box action as twelve stacked rows of labels and
 * fields. The properties read and write the fields directly. TextOutputVariable and
 * UseTextOutputVariable together decide which of the two radio buttons is checked, and every
 * change of the chosen variable relabels the limit rows through UpdateLimitLabels. _fieldsByEntry
 * links the text boxes to configuration entry numbers, which SetPositionOffset and
 * GetPositionOffset use to restore and report the focused field. The constructor ends by clearing
 * the text output variable, so the other-variable button stays checked until a caller sets one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The settings of an input box action ("write a variable") as the input configuration shows them: the variable
	/// written (the element's text output variable or another one), the kind of input (an edit box, the default dialog,
	/// the dialog with limits or a dialog by its name), limits, dialog title, password input, unit conversion, format and
	/// the dialog's position.
	/// </summary>
	public class InputBoxInputControl : UserControl, IInputActionControl
	{
		/// <summary>
		/// Both radio buttons sit directly in this control, so Windows Forms keeps at most one of
		/// them checked. Checking one unchecks the other and raises CheckedChanged on both.
		/// </summary>
		private readonly RadioButton _rbTextOutputVariable = new RadioButton { Name = "_rbTextOutputVariable" };
		private readonly RadioButton _rbOtherVariable = new RadioButton { Name = "_rbOtherVariable", Text = "Other variable" };
		private readonly TextBox _tbVariable = new TextBox { Name = "_tbVariable" };
		/// <summary>
		/// DropDown, not DropDownList: the user can type a name that is not in the list. InputType
		/// returns whatever text is there, which is not necessarily an InputEditTypes name.
		/// </summary>
		private readonly ComboBox _cbInputType = new ComboBox { Name = "_cbInputType", DropDownStyle = ComboBoxStyle.DropDown };
		private readonly Label _lblMin = new Label();
		private readonly TextBox _tbMin = new TextBox { Name = "_tbMin" };
		private readonly Label _lblMax = new Label();
		private readonly TextBox _tbMax = new TextBox { Name = "_tbMax" };
		private readonly TextBox _tbDialogTitle = new TextBox { Name = "_tbDialogTitle" };
		private readonly CheckBox _chkPassword = new CheckBox { Name = "_chkPassword", Text = "Password" };
		private readonly TextBox _tbConversion = new TextBox { Name = "_tbConversion" };
		private readonly TextBox _tbFormat = new TextBox { Name = "_tbFormat" };
		private readonly ComboBox _cbDialogPosition = new ComboBox { Name = "_cbDialogPosition", DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly TextBox _tbDialogPosX = new TextBox { Name = "_tbDialogPosX" };
		private readonly TextBox _tbDialogPosY = new TextBox { Name = "_tbDialogPosY" };
		private readonly Control[] _fieldsByEntry;
		/// <summary>
		/// Null or empty means the element has no text output variable; the TextOutputVariable
		/// setter keeps the radio buttons consistent with it.
		/// </summary>
		private string _stTextOutputVariable;
		private int _nProjectHandle = -1;
		private Guid _gdOwningObject;

		public InputBoxInputControl()
		{
			// The list holds the enum's names as strings, so InputType exchanges names, not enum
			// values.
			_cbInputType.Items.AddRange(Enum.GetNames(typeof(InputEditTypes)));
			_cbDialogPosition.Items.AddRange(new object[] { DialogPositionSetting.NotSet, DialogPositionSetting.UseGlobalSetting, DialogPositionSetting.Centered, DialogPositionSetting.SpecificPosition });
			_cbDialogPosition.SelectedIndex = 0;
			// The variable box can be edited only while the other variable is chosen. The limit
			// labels are updated too, because the variable they name changes with the choice.
			_rbOtherVariable.CheckedChanged += (s, e) => { _tbVariable.Enabled = _rbOtherVariable.Checked; UpdateLimitLabels(); };
			_tbVariable.TextChanged += (s, e) => UpdateLimitLabels();
			int y = 8;
			// A row without a field, like this one and the password row, gets a label 400 pixels
			// wide with no 3-pixel drop.
			AddRow(_rbTextOutputVariable, null, ref y);
			AddRow(_rbOtherVariable, _tbVariable, ref y);
			AddRow(new Label { Text = "Input type" }, _cbInputType, ref y);
			AddRow(_lblMin, _tbMin, ref y);
			AddRow(_lblMax, _tbMax, ref y);
			AddRow(new Label { Text = "Dialog title" }, _tbDialogTitle, ref y);
			AddRow(_chkPassword, null, ref y);
			AddRow(new Label { Text = "Unit conversion" }, _tbConversion, ref y);
			AddRow(new Label { Text = "Format" }, _tbFormat, ref y);
			AddRow(new Label { Text = "Dialog position" }, _cbDialogPosition, ref y);
			AddRow(new Label { Text = "Position X" }, _tbDialogPosX, ref y);
			AddRow(new Label { Text = "Position Y" }, _tbDialogPosY, ref y);
			// Twelve rows take y from 8 to 344, so the height is 352.
			Size = new Size(420, y + 8);
			// By the action's configuration entries: variable, minimum, maximum, title, conversion, X, Y.
			_fieldsByEntry = new Control[] { _tbVariable, _tbMin, _tbMax, _tbDialogTitle, _tbConversion, _tbDialogPosX, _tbDialogPosY };
			// Runs the setter with null. The text-output button is disabled and unchecked, the
			// other-variable button is checked (which enables the variable box), and the limit
			// labels read just Minimum and Maximum.
			TextOutputVariable = null;
		}

		private void AddRow(Control label, Control field, ref int y)
		{
			label.Location = new Point(8, y + (field == null ? 0 : 3));
			label.Size = new Size(field == null ? 400 : 170, 20);
			Controls.Add(label);
			if (field != null)
			{
				field.Location = new Point(185, y);
				field.Size = new Size(225, 20);
				Controls.Add(field);
			}
			y += 28;
		}

		/// <summary>The project and object (the visualization) whose variables the fields' input assistance offers.</summary>
		internal void InitializeIntellisense(int nProjectHandle, Guid gdOwningObject)
		{
			_nProjectHandle = nProjectHandle;
			_gdOwningObject = gdOwningObject;
		}

		/// <summary>The element's text output variable; without one only another variable can be written.</summary>
		internal string TextOutputVariable
		{
			get { return _stTextOutputVariable; }
			set
			{
				_stTextOutputVariable = value;
				bool bHas = !string.IsNullOrEmpty(value);
				// Example: with the value sText the button reads "Text output variable: sText";
				// with null or empty it reads just "Text output variable".
				_rbTextOutputVariable.Text = "Text output variable" + (bHas ? ": " + value : string.Empty);
				_rbTextOutputVariable.Enabled = bHas;
				// The button's state is read before it is changed, so an existing choice of the
				// text output variable survives a new name but not the name's removal.
				UseTextOutputVariable = bHas && _rbTextOutputVariable.Checked;
				UpdateLimitLabels();
			}
		}

		/// <summary>The limits' labels name the variable they limit.</summary>
		internal void UpdateLimitLabels()
		{
			// Example: with the other variable chosen and iLevel typed in, the labels read
			// "Minimum of iLevel" and "Maximum of iLevel". An empty name gives just "Minimum" and
			// "Maximum".
			string stVariable = UseTextOutputVariable ? _stTextOutputVariable : _tbVariable.Text;
			string stOf = string.IsNullOrEmpty(stVariable) ? string.Empty : " of " + stVariable;
			_lblMin.Text = "Minimum" + stOf;
			_lblMax.Text = "Maximum" + stOf;
		}

		internal bool UseTextOutputVariable
		{
			get { return _rbTextOutputVariable.Checked; }
			set
			{
				// A request for the text output variable is honoured only when one is set;
				// otherwise the other variable is chosen. Either way exactly one button ends up
				// checked.
				_rbTextOutputVariable.Checked = value && !string.IsNullOrEmpty(_stTextOutputVariable);
				_rbOtherVariable.Checked = !_rbTextOutputVariable.Checked;
			}
		}

		internal string Variable
		{
			get { return _tbVariable.Text; }
			set { _tbVariable.Text = value ?? string.Empty; }
		}

		internal string InputType
		{
			get { return _cbInputType.Text; }
			set { _cbInputType.Text = value ?? string.Empty; }
		}

		internal string Min
		{
			get { return _tbMin.Text; }
			set { _tbMin.Text = value ?? string.Empty; }
		}

		internal string Max
		{
			get { return _tbMax.Text; }
			set { _tbMax.Text = value ?? string.Empty; }
		}

		internal string DialogTitle
		{
			get { return _tbDialogTitle.Text; }
			set { _tbDialogTitle.Text = value ?? string.Empty; }
		}

		internal bool PasswordInput
		{
			get { return _chkPassword.Checked; }
			set { _chkPassword.Checked = value; }
		}

		internal string Conversion
		{
			get { return _tbConversion.Text; }
			set { _tbConversion.Text = value ?? string.Empty; }
		}

		internal string Format
		{
			get { return _tbFormat.Text; }
			set { _tbFormat.Text = value ?? string.Empty; }
		}

		internal DialogPositionSetting DialogPosition
		{
			// The list is DropDownList and starts at NotSet, so the user can only choose one of
			// the four listed values.
			get { return (DialogPositionSetting)_cbDialogPosition.SelectedItem; }
			set { _cbDialogPosition.SelectedItem = value; }
		}

		internal string DialogPosX
		{
			get { return _tbDialogPosX.Text; }
			set { _tbDialogPosX.Text = value ?? string.Empty; }
		}

		internal string DialogPosY
		{
			get { return _tbDialogPosY.Text; }
			set { _tbDialogPosY.Text = value ?? string.Empty; }
		}

		public void InitializeBounds(Rectangle nodeBounds, Rectangle viewBounds)
		{
			// The place is always (20, 30) with a single-line border, whatever rectangles are
			// passed in.
			Location = new Point(20, 30);
			BorderStyle = BorderStyle.FixedSingle;
		}

		/// <summary>Focuses the field of the configuration entry the position names (its low byte).</summary>
		public void SetPositionOffset(long lPositionOffset, Control control)
		{
			// The mask keeps the index between 0 and 255, so it is never negative. Indexes 0 to 6
			// pick the variable, minimum, maximum, title, conversion, X or Y field, and anything
			// higher focuses the control itself. Example: 0x103 masks to 3 and focuses the dialog
			// title.
			int iEntry = (int)(lPositionOffset & 0xFF);
			if (iEntry < _fieldsByEntry.Length)
				_fieldsByEntry[iEntry].Focus();
			else
				Focus();
		}

		public long GetPositionOffset(Control control)
		{
			// Returns the entry number of the first focused field in _fieldsByEntry. Input type,
			// format, dialog position, password and the radio buttons have no entry. When one of
			// them has focus, or nothing does, the result is 0, which is the variable's entry.
			for (int i = 0; i < _fieldsByEntry.Length; i++)
			{
				if (_fieldsByEntry[i].Focused)
					return i;
			}
			return 0;
		}
	}
}
