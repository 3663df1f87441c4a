using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// The repository dialog: a repository source and one of its profiles are chosen above; the
	/// pages below show what is installed for the profile and the extensions that fit it.
	/// </summary>
	public class RepositoryDialog : Form
	{
		private readonly ComboBox _cbRepository = new ComboBox { Name = "_cbRepository", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
		private readonly ComboBox _cbProfile = new ComboBox { Name = "_cbProfile", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
		private readonly TabControl _tabs = new TabControl { Name = "_tabs", Dock = DockStyle.Fill };
		private readonly Button _btnClose = new Button { Name = "_btnClose", Text = "Close", DialogResult = DialogResult.Cancel };
		private readonly ProfileProperties _properties = new ProfileProperties();
		private readonly AvailableExtensionsControl _extensionsControl;

		public RepositoryDialog()
		{
			Text = Strings.RepositoryCommand_Name;
			ClientSize = new System.Drawing.Size(640, 420);
			MinimizeBox = false;
			ShowInTaskbar = false;

			var top = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, RowCount = 2, Height = 60 };
			top.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140));
			top.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			top.Controls.Add(new Label { Text = Strings.RepositoryLocation_Label, Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft }, 0, 0);
			top.Controls.Add(_cbRepository, 1, 0);
			top.Controls.Add(new Label { Text = Strings.Profile_Label, Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft }, 0, 1);
			top.Controls.Add(_cbProfile, 1, 1);

			_extensionsControl = new AvailableExtensionsControl(_properties) { Dock = DockStyle.Fill };
			var extensionsPage = new TabPage(Strings.ExtensionsPage_Title);
			extensionsPage.Controls.Add(_extensionsControl);
			_tabs.TabPages.Add(extensionsPage);

			var bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
			bottom.Controls.Add(_btnClose);
			Controls.Add(_tabs);
			Controls.Add(top);
			Controls.Add(bottom);
			CancelButton = _btnClose;

			foreach (IRepositorySource source in APEnvironment.VisualElementRepository.Sources)
				_cbRepository.Items.Add(source);
			_cbRepository.SelectedIndexChanged += (s, e) => OnSelectedRepositoryChanged();
			_cbProfile.SelectedIndexChanged += (s, e) => OnProfileChanged();
			if (_cbRepository.Items.Count > 0)
				_cbRepository.SelectedIndex = 0;
		}

		/// <summary>Raised when another repository source is chosen.</summary>
		public event EventHandler SelectedRepositoryChanged;

		/// <summary>Raised when another profile is chosen.</summary>
		public event EventHandler ProfileChanged;

		/// <summary>The repository source chosen; null when there is none.</summary>
		public IRepositorySource SelectedRepository => _cbRepository.SelectedItem as IRepositorySource;

		/// <summary>The profile chosen; null when the source holds none.</summary>
		public VisualizationProfile SelectedProfile => _cbProfile.SelectedItem as VisualizationProfile;

		/// <summary>The profile chosen, as the pages ask for it.</summary>
		public VisualizationProfile GetSelectedProfile() => SelectedProfile;

		private void OnSelectedRepositoryChanged()
		{
			_properties.Source = SelectedRepository;
			_cbProfile.Items.Clear();
			if (SelectedRepository != null)
				_cbProfile.Items.AddRange(VisualProfileManager.Singleton.ProfilesOf(SelectedRepository).ToArray());
			if (_cbProfile.Items.Count > 0)
				_cbProfile.SelectedIndex = 0;
			else
				OnProfileChanged();
			SelectedRepositoryChanged?.Invoke(this, EventArgs.Empty);
		}

		private void OnProfileChanged()
		{
			_extensionsControl.ResetLoad();
			_extensionsControl.ReloadContent(SelectedProfile, this, ActiveExtensions());
			ProfileChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>The extensions that have elements installed in the source chosen.</summary>
		private IVisualizationProfile[] ActiveExtensions()
		{
			if (SelectedRepository == null)
				return null;
			return VisualProfileManager.Singleton.AvailableExtensions
				.Where(e => VisualElementRepository.InstalledElements(SelectedRepository, ((IVisualizationExtension)e).DisplayName).Length > 0).ToArray();
		}
	}
}
