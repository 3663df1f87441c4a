using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The editor's "zoom to any factor" dialog: the factor in percent, 10 to 400 (the range the mouse wheel zooms in).
	/// </summary>
	public class ZoomDialog : Form
	{
		private readonly NumericUpDown _percent = new NumericUpDown { Minimum = 10, Maximum = 400, Increment = 5, Width = 80, Name = "_percent" };

		public ZoomDialog()
		{
			Text = "Zoom";
			ClientSize = new Size(240, 80);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			var label = new Label { Text = "Zoom factor (%):", AutoSize = true, Location = new Point(10, 14) };
			_percent.Location = new Point(130, 10);
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Name = "_btnOK", Location = new Point(70, 45) };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Name = "_btnCancel", Location = new Point(155, 45) };
			Controls.AddRange(new Control[] { label, _percent, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>The factor chosen (1 is 100 %); a factor outside the dialog's range is shown at its nearest end.</summary>
		public float ZoomFactor
		{
			get { return (float)_percent.Value / 100f; }
			set { _percent.Value = Math.Max(_percent.Minimum, Math.Min(_percent.Maximum, (decimal)Math.Round(value * 100f))); }
		}
	}
}
