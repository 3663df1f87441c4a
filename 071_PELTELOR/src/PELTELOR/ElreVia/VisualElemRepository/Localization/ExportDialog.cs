/*
 * Collects an export folder, a default language and a yes/no choice in a fixed-size form. The
 * constructor seeds the three controls from its arguments and hands them to ImportDialog.Layout.
 * The read-only properties read the controls back after the dialog closes.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
	/// <summary>Asks for the folder to export the element texts to, their default language, and whether to export the translations too.</summary>
	internal class ExportDialog : Form
	{
		private readonly TextBox _tbPath = new TextBox { Name = "_tbPath", Dock = DockStyle.Fill };
		private readonly TextBox _tbLanguage = new TextBox { Name = "_tbLanguage", Dock = DockStyle.Fill };
		private readonly CheckBox _chkLocalization = new CheckBox { Name = "_chkLocalization", Text = Strings.ExportLocalization_Label, Dock = DockStyle.Fill };

		public ExportDialog(string stPath, string stDefaultLanguage, bool bExportLocalization)
		{
			Text = Strings.ExportDialog_Title;
			_tbPath.Text = stPath;
			_tbLanguage.Text = stDefaultLanguage;
			_chkLocalization.Checked = bExportLocalization;
			// The six controls make three rows. The blank Label keeps the left cell of the third
			// row empty, so the check box sits in the field column. The client height comes to 40
			// + 30 * 3 = 130.
			ImportDialog.Layout(this, new Label { Text = Strings.ExportPath_Label }, _tbPath, new Label { Text = Strings.DefaultLanguage_Label }, _tbLanguage, new Label(), _chkLocalization);
		}

		/// <summary>
		/// Returns the text exactly as typed, untrimmed and unchecked, so it can be empty.
		/// </summary>
		public string ExportPath => _tbPath.Text;

		public string DefaultLanguage => _tbLanguage.Text;

		public bool ExportLocalization => _chkLocalization.Checked;
	}
}
