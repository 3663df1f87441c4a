/*
 * Collects one import path and also holds the two-column layout that ExportDialog uses. Layout
 * adds label/field rows, an OK/Cancel bar and fixed-size chrome to whatever form it is given.
 * Callers read the path back once the dialog has closed.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
	/// <summary>Asks for the text list file to import the element texts from.</summary>
	internal class ImportDialog : Form
	{
		private readonly TextBox _tbPath = new TextBox { Name = "_tbPath", Dock = DockStyle.Fill };

		public ImportDialog(string stPath)
		{
			Text = Strings.ImportDialog_Title;
			_tbPath.Text = stPath;
			// One label/field pair gives one row and a client height of 40 + 30 = 70.
			Layout(this, new Label { Text = Strings.ImportPath_Label }, _tbPath);
		}

		public string ImportPath => _tbPath.Text;

		/// <summary>The dialogs' plain layout: a label and its field a row, OK and Cancel below.</summary>
		internal static void Layout(Form dialog, params Control[] labelsAndFields)
		{
			var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			// Controls are taken in pairs, label then field, so the count must be even. A trailing
			// unpaired control makes labelsAndFields[i + 1] index past the array and throw.
			for (int i = 0; i < labelsAndFields.Length; i += 2)
			{
				// Only the label is docked here; each field keeps the Dock its creator gave it.
				labelsAndFields[i].Dock = DockStyle.Fill;
				table.Controls.Add(labelsAndFields[i], 0, i / 2);
				table.Controls.Add(labelsAndFields[i + 1], 1, i / 2);
			}
			var ok = new Button { Name = "_btnOK", Text = "OK", DialogResult = DialogResult.OK };
			var cancel = new Button { Name = "_btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
			// With right-to-left flow the first control added sits rightmost, so Cancel ends up at
			// the right and OK to its left.
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			// The Fill table is added before the Bottom bar because WinForms docks the last-added
			// control first. This order lets the bar take its 34 pixels before the table fills the
			// rest.
			dialog.Controls.Add(table);
			dialog.Controls.Add(buttons);
			// Enter then closes the form with OK and Esc with Cancel, through the buttons'
			// DialogResult values.
			dialog.AcceptButton = ok;
			dialog.CancelButton = cancel;
			// The width is fixed at 420, and each row adds 30 to a base height of 40.
			dialog.ClientSize = new System.Drawing.Size(420, 40 + 30 * (labelsAndFields.Length / 2));
			dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
			dialog.MinimizeBox = dialog.MaximizeBox = false;
		}
	}
}
