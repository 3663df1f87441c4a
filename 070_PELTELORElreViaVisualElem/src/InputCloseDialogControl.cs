using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The settings of a close-dialog action as the input configuration shows them: the dialog to close (the dialog the
	/// element lies in, a visualization, or a numpad/keypad; a name may also be typed) and the result it is closed with.
	/// </summary>
	public class InputCloseDialogControl : UserControl, IInputActionControl
	{
		/// <summary>The dialog the element itself lies in (no visualization can be named so).</summary>
		internal const string THIS_DIALOG = "<this dialog>";

		/// <summary>The results a dialog is closed with, as the visualization's dialog result enumeration names them, in
		/// its order; Strings.InputDialog_Result holds their shown names in the same order.</summary>
		internal const string RESULT_VALUES_ENGLISH = "NONE;OK;CANCEL;ABORT;RETRY;IGNORE;YES;NO";

		private readonly ComboBox _cbDialog = new ComboBox { Name = "_cbDialog", DropDownStyle = ComboBoxStyle.DropDown };
		private readonly ComboBox _cbResult = new ComboBox { Name = "_cbResult", DropDownStyle = ComboBoxStyle.DropDownList };

		public InputCloseDialogControl()
		{
			_cbDialog.Items.Add(THIS_DIALOG);
			_cbDialog.Items.AddRange(Utilities.GetAllDialogs(DialogSearchType.AllWithoutNumpadsKeypads).Concat(Utilities.GetAllDialogs(DialogSearchType.OnlyNumpadsKeypads)).ToArray());
			_cbResult.Items.AddRange(Strings.InputDialog_Result.Split(';'));
			Controls.Add(new Label { Text = Strings.Dialog, Location = new Point(8, 11), Size = new Size(90, 20) });
			Controls.Add(new Label { Text = Strings.Result, Location = new Point(8, 39), Size = new Size(90, 20) });
			_cbDialog.Location = new Point(105, 8);
			_cbDialog.Size = new Size(200, 20);
			_cbResult.Location = new Point(105, 36);
			_cbResult.Size = new Size(200, 20);
			Controls.Add(_cbDialog);
			Controls.Add(_cbResult);
			Size = new Size(315, 68);
			Result = "OK";
		}

		/// <summary>The name of the dialog to close.</summary>
		internal string Dialog
		{
			get { return _cbDialog.Text; }
			set { _cbDialog.Text = value ?? string.Empty; }
		}

		/// <summary>The result (its name in the enumeration) the dialog is closed with; an unknown one selects the first.</summary>
		internal string Result
		{
			get { return RESULT_VALUES_ENGLISH.Split(';')[Math.Max(0, _cbResult.SelectedIndex)]; }
			set { _cbResult.SelectedIndex = Math.Max(0, Array.IndexOf(RESULT_VALUES_ENGLISH.Split(';'), value)); }
		}

		public void InitializeBounds(Rectangle nodeBounds, Rectangle viewBounds)
		{
			Location = new Point(20, 30);
			BorderStyle = BorderStyle.FixedSingle;
		}

		public void SetPositionOffset(long lPositionOffset, Control control)
		{
			_cbDialog.Focus();
		}

		public long GetPositionOffset(Control control)
		{
			return 0;
		}
	}
}
