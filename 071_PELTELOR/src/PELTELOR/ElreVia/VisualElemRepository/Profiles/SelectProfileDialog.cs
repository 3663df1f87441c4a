/*
 * Lets the user pick one profile name from the profile manager's list, with a caller-set reason
 * shown above it. The constructor fills the drop-down once from VisualProfileManager.Singleton and
 * preselects the newest profile. It keeps OK enabled only while a name is selected, and the caller
 * reads SelectedProfile after the dialog closes.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>Asks for one of the repository's profiles (the newest is chosen first), saying why.</summary>
	public class SelectProfileDialog : Form
	{
		private readonly Label _lblReason = new Label { Name = "_lblReason", Dock = DockStyle.Top, Height = 40 };
		private readonly ComboBox _cbProfiles = new ComboBox { Name = "_cbProfiles", Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly Button _btnOK = new Button { Name = "_btnOK", Text = "OK", DialogResult = DialogResult.OK };
		private readonly Button _btnCancel = new Button { Name = "_btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };

		public SelectProfileDialog()
		{
			Text = Strings.SelectProfile_Title;
			ClientSize = new System.Drawing.Size(360, 120);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = false;
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
			buttons.Controls.Add(_btnCancel);
			buttons.Controls.Add(_btnOK);
			// Docking runs from the last-added control backwards. The button bar therefore takes
			// the bottom first, the label then takes the top, and the combo box docks just under
			// the label.
			Controls.Add(_cbProfiles);
			Controls.Add(_lblReason);
			Controls.Add(buttons);
			AcceptButton = _btnOK;
			CancelButton = _btnCancel;

			// The list is read once here, so profiles that appear later are not offered while the
			// dialog is open.
			_cbProfiles.Items.AddRange(VisualProfileManager.Singleton._AvailableProfiles.Select(p => (object)p.Name).ToArray());
			// When FindNewestProfile returns null, the ?. yields null, nothing is selected and OK
			// starts disabled.
			_cbProfiles.SelectedItem = VisualProfileManager.Singleton.FindNewestProfile()?.Name;
			_btnOK.Enabled = _cbProfiles.SelectedItem != null;
			// As a DropDownList, the box only allows a name from the loaded list. Cancel is never
			// disabled.
			_cbProfiles.SelectedIndexChanged += (s, e) => _btnOK.Enabled = _cbProfiles.SelectedItem != null;
		}

		/// <summary>Why a profile is asked for.</summary>
		public string ProfileSelectionReason
		{
			get => _lblReason.Text;
			set => _lblReason.Text = value;
		}

		/// <summary>The name of the profile chosen.</summary>
		public string SelectedProfile => (string)_cbProfiles.SelectedItem;
	}
}
