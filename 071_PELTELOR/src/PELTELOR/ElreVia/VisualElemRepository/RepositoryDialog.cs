using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.CodeMeter;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// The repository dialog: a repository source and one of its profiles are chosen above; the
	/// pages below show what is installed for the profile (or, with "HTML5 controls", the controls
	/// installed in the sources) and the extensions that fit it. Changing what is installed for a
	/// profile needs the visual element toolkit's licence.
	/// </summary>
	public class RepositoryDialog : Form
	{
		private readonly ComboBox _cbRepository = new ComboBox { Name = "_cbRepository", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
		private readonly ComboBox _cbProfile = new ComboBox { Name = "_cbProfile", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
		private readonly CheckBox _chkHtml5 = new CheckBox { Name = "_chkHtml5", Dock = DockStyle.Fill };
		private readonly TabControl _tabs = new TabControl { Name = "_tabs", Dock = DockStyle.Fill };
		private readonly Button _btnClose = new Button { Name = "_btnClose", Text = "Close", DialogResult = DialogResult.Cancel };
		private readonly ProfileProperties _properties = new ProfileProperties();
		private readonly AvailableExtensionsControl _extensionsControl;
		private readonly InstalledElementsControl _installedControl;

		public RepositoryDialog()
		{
			Text = Strings.RepositoryCommand_Name;
			ClientSize = new System.Drawing.Size(640, 420);
			MinimizeBox = false;
			ShowInTaskbar = false;

			var top = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, RowCount = 3, Height = 88 };
			top.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140));
			top.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			top.Controls.Add(new Label { Text = Strings.RepositoryLocation_Label, Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft }, 0, 0);
			top.Controls.Add(_cbRepository, 1, 0);
			top.Controls.Add(new Label { Text = Strings.Profile_Label, Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft }, 0, 1);
			top.Controls.Add(_cbProfile, 1, 1);
			_chkHtml5.Text = Strings.Html5Controls_Label;
			top.Controls.Add(_chkHtml5, 1, 2);

			_installedControl = new InstalledElementsControl(this, VisuElementToolkitAvailable()) { Dock = DockStyle.Fill };
			var installedPage = new TabPage(Strings.InstalledPage_Title);
			installedPage.Controls.Add(_installedControl);
			_tabs.TabPages.Add(installedPage);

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

			_cbRepository.Items.Add(AllRepositoryLocations.Singleton);
			foreach (IRepositorySource source in APEnvironment.VisualElementRepository.Sources)
				_cbRepository.Items.Add(source);
			_chkHtml5.CheckedChanged += (s, e) => ProfileChanged?.Invoke(this, EventArgs.Empty);
			_cbRepository.SelectedIndexChanged += (s, e) => OnSelectedRepositoryChanged();
			_cbProfile.SelectedIndexChanged += (s, e) => OnProfileChanged();
			_cbRepository.SelectedIndex = _cbRepository.Items.Count > 1 ? 1 : 0;
			_installedControl.FillContent();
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

		/// <summary>The profile whose installed elements the page shows; none while it shows the HTML5 controls.</summary>
		public VisualizationProfile SelectedActiveProfile => UseHtml5Controls ? null : SelectedProfile;

		/// <summary>The page shows (and installs) the HTML5 controls of the sources.</summary>
		public bool UseHtml5Controls => _chkHtml5.Checked;

		/// <summary>Asks whether what is installed for the profile in the source may be changed.</summary>
		public bool PromptOverwriteProfile(VisualizationProfile profile, string stRepositoryName) =>
			APEnvironment.MessageService.Prompt(string.Format(Strings.PromptOverwriteProfile_Pattern, profile.Name, stRepositoryName), PromptChoice.YesNo, PromptResult.Yes) == PromptResult.Yes;

		/// <summary>The host's progress of a lengthy operation.</summary>
		public IProgressCallback StartLengthyOperation() => APEnvironment.Engine.StartLengthyOperation();

		/// <summary>
		/// Installs the HTML5 control whose description file the user chooses into the source chosen:
		/// the description's folder, with its files, becomes the source's folder of the control (one
		/// there already is replaced).
		/// </summary>
		public void InstallHTML5Control()
		{
			if (!(SelectedRepository is RepositorySource source))
			{
				APEnvironment.MessageService.Error(Strings.Html5SelectLocation);
				return;
			}
			using (var dlg = new OpenFileDialog { Filter = Strings.Html5FileDlgFilter, Title = Strings.Html5FileOpen_Title, CheckFileExists = true })
			{
				if (dlg.ShowDialog(this) != DialogResult.OK)
					return;
				IVisualElementIdentification control;
				try
				{
					control = new Html5VisualElementIdentification(dlg.FileName, source);
				}
				catch (Exception ex)
				{
					APEnvironment.MessageService.Error(ex.Message);
					return;
				}
				string stTarget = Path.Combine(source.RootFolder, VisualElementRepository.Html5ControlsFolder, control.TypeName);
				if (Directory.Exists(stTarget))
					Directory.Delete(stTarget, true);
				Directory.CreateDirectory(stTarget);
				string stFrom = Path.GetDirectoryName(dlg.FileName);
				foreach (string stFile in Directory.GetFiles(stFrom, "*", SearchOption.AllDirectories))
				{
					string stTo = Path.Combine(stTarget, stFile.Substring(stFrom.Length + 1));
					Directory.CreateDirectory(Path.GetDirectoryName(stTo));
					File.Copy(stFile, stTo);
				}
			}
		}

		/// <summary>
		/// The licence of the visual element toolkit is asked for; the user is told when there is none
		/// (true then).
		/// </summary>
		public static bool CheckVisuElementToolkitDongleMissing()
		{
			if (VisuElementToolkitAvailable())
				return false;
			APEnvironment.MessageService.Error(Strings.VisuElementToolkitDongleMissing);
			return true;
		}

		/// <summary>
		/// Whether the dongle holds the visual element toolkit's licence. The toolkit's product code
		/// is not in the repository, so the search names none: a found dongle answers.
		/// </summary>
		private static bool VisuElementToolkitAvailable()
		{
			try
			{
				using (CodeMeterDongle.FindByProductCode(new uint[0], 0, true, false))
					return true;
			}
			catch
			{
				return false;
			}
		}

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
