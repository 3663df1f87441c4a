/*
 * Shows a visualization options page with two tabs: directory paths and extended flags on one, and
 * a hosted symbol-library control on the other. The constructor copies values from OptionHelper
 * into the controls and remembers the opening value of two flags. Save writes the control values
 * back to OptionHelper. It passes those two flags on to the visual project settings provider only
 * when they differ from their opening values.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_dlg_project_settings_visualization.htm")]
	public class OptionControl : UserControl
	{
		private Label _labelGlobalTextListFilePath;
		private Label _labelGlobalImageFilePath;
		private TextBox _textBoxGlobalTextListFilePath;
		private Button _buttonGlobalTextListFilePath;
		private Button _buttonGlobalImageFilePath;
		private GroupBox _gbVisuDirectories;
		private GroupBox _gbExtended;
		private CheckBox _cbExtSettings;
		private Panel _panelExtended;
		private CheckBox _cbGeneralPropertySupport;
		private TextBox _textBoxGlobalImageFilePath;
		private TabControl _tabControl;
		private TabPage _tabPageGeneral;
		private TabPage _tabPageVisuSymbolLibraries;
		private GroupBox _gbVisuSymbolLibraries;
		private Panel _panelAvailableSymbolLibraries;
		private CheckBox _cbActivateImplicitChecksForVisualizationPOUs;

		/// <summary>
		/// Created with the page itself, so the constructor can both embed it and ask it to load
		/// its configuration.
		/// </summary>
		IAvailableSymbolLibrariesControl _availableSymbolLibrariesControl = APEnvironment.CreateAvailableSymbolLibrariesControl();
		bool _bGeneralPropertySupportOpen = false;
		bool _bImplicitChecksForVisualizationPOUsOpen = false;

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(OptionControl));
			_textBoxGlobalTextListFilePath = new TextBox();
			_labelGlobalTextListFilePath = new Label();
			_buttonGlobalTextListFilePath = new Button();
			_buttonGlobalImageFilePath = new Button();
			_labelGlobalImageFilePath = new Label();
			_textBoxGlobalImageFilePath = new TextBox();
			_gbVisuDirectories = new GroupBox();
			_gbExtended = new GroupBox();
			_cbActivateImplicitChecksForVisualizationPOUs = new CheckBox();
			_cbExtSettings = new CheckBox();
			_panelExtended = new Panel();
			_cbGeneralPropertySupport = new CheckBox();
			_panelAvailableSymbolLibraries = new Panel();
			_tabControl = new TabControl();
			_tabPageGeneral = new TabPage();
			_tabPageVisuSymbolLibraries = new TabPage();
			_gbVisuSymbolLibraries = new GroupBox();
			_gbVisuDirectories.SuspendLayout();
			_gbExtended.SuspendLayout();
			_panelExtended.SuspendLayout();
			_tabControl.SuspendLayout();
			_tabPageGeneral.SuspendLayout();
			_tabPageVisuSymbolLibraries.SuspendLayout();
			_gbVisuSymbolLibraries.SuspendLayout();
			SuspendLayout();

			resources.ApplyResources(_textBoxGlobalTextListFilePath, "_textBoxGlobalTextListFilePath");
			_textBoxGlobalTextListFilePath.Name = "_textBoxGlobalTextListFilePath";

			resources.ApplyResources(_labelGlobalTextListFilePath, "_labelGlobalTextListFilePath");
			_labelGlobalTextListFilePath.Name = "_labelGlobalTextListFilePath";

			resources.ApplyResources(_buttonGlobalTextListFilePath, "_buttonGlobalTextListFilePath");
			_buttonGlobalTextListFilePath.Name = "_buttonGlobalTextListFilePath";
			_buttonGlobalTextListFilePath.MouseDown += new MouseEventHandler(GlobalTextListFilePathMouseDown);

			resources.ApplyResources(_buttonGlobalImageFilePath, "_buttonGlobalImageFilePath");
			_buttonGlobalImageFilePath.Name = "_buttonGlobalImageFilePath";
			_buttonGlobalImageFilePath.MouseDown += new MouseEventHandler(GlobalImageFilePathMouseDown);

			resources.ApplyResources(_labelGlobalImageFilePath, "_labelGlobalImageFilePath");
			_labelGlobalImageFilePath.Name = "_labelGlobalImageFilePath";

			resources.ApplyResources(_textBoxGlobalImageFilePath, "_textBoxGlobalImageFilePath");
			_textBoxGlobalImageFilePath.Name = "_textBoxGlobalImageFilePath";

			_gbVisuDirectories.Controls.Add(_textBoxGlobalTextListFilePath);
			_gbVisuDirectories.Controls.Add(_buttonGlobalImageFilePath);
			_gbVisuDirectories.Controls.Add(_labelGlobalTextListFilePath);
			_gbVisuDirectories.Controls.Add(_labelGlobalImageFilePath);
			_gbVisuDirectories.Controls.Add(_buttonGlobalTextListFilePath);
			_gbVisuDirectories.Controls.Add(_textBoxGlobalImageFilePath);
			resources.ApplyResources(_gbVisuDirectories, "_gbVisuDirectories");
			_gbVisuDirectories.Name = "_gbVisuDirectories";
			_gbVisuDirectories.TabStop = false;

			_gbExtended.Controls.Add(_cbExtSettings);
			_gbExtended.Controls.Add(_panelExtended);
			resources.ApplyResources(_gbExtended, "_gbExtended");
			_gbExtended.Name = "_gbExtended";
			_gbExtended.TabStop = false;

			resources.ApplyResources(_cbActivateImplicitChecksForVisualizationPOUs, "_cbActivateImplicitChecksForVisualizationPOUs");
			_cbActivateImplicitChecksForVisualizationPOUs.Name = "_cbActivateImplicitChecksForVisualizationPOUs";
			_cbActivateImplicitChecksForVisualizationPOUs.UseVisualStyleBackColor = true;

			resources.ApplyResources(_cbExtSettings, "_cbExtSettings");
			_cbExtSettings.Name = "_cbExtSettings";
			_cbExtSettings.UseVisualStyleBackColor = true;
			_cbExtSettings.CheckedChanged += new EventHandler(_cbExtSettings_CheckedChanged);

			_panelExtended.Controls.Add(_cbActivateImplicitChecksForVisualizationPOUs);
			_panelExtended.Controls.Add(_cbGeneralPropertySupport);
			resources.ApplyResources(_panelExtended, "_panelExtended");
			_panelExtended.Name = "_panelExtended";

			resources.ApplyResources(_cbGeneralPropertySupport, "_cbGeneralPropertySupport");
			_cbGeneralPropertySupport.Name = "_cbGeneralPropertySupport";
			_cbGeneralPropertySupport.UseVisualStyleBackColor = true;

			resources.ApplyResources(_panelAvailableSymbolLibraries, "panel1");
			_panelAvailableSymbolLibraries.Name = "panel1";

			resources.ApplyResources(_tabControl, "_tabControl");
			_tabControl.Controls.Add(_tabPageGeneral);
			_tabControl.Controls.Add(_tabPageVisuSymbolLibraries);
			_tabControl.Name = "_tabControl";
			_tabControl.SelectedIndex = 0;

			_tabPageGeneral.Controls.Add(_gbVisuDirectories);
			_tabPageGeneral.Controls.Add(_gbExtended);
			resources.ApplyResources(_tabPageGeneral, "_tabPageGeneral");
			_tabPageGeneral.Name = "_tabPageGeneral";
			_tabPageGeneral.UseVisualStyleBackColor = true;

			_tabPageVisuSymbolLibraries.Controls.Add(_gbVisuSymbolLibraries);
			resources.ApplyResources(_tabPageVisuSymbolLibraries, "_tabPageVisuSymbolLibraries");
			_tabPageVisuSymbolLibraries.Name = "_tabPageVisuSymbolLibraries";
			_tabPageVisuSymbolLibraries.UseVisualStyleBackColor = true;

			resources.ApplyResources(_gbVisuSymbolLibraries, "_gbVisuSymbolLibraries");
			_gbVisuSymbolLibraries.Controls.Add(_panelAvailableSymbolLibraries);
			_gbVisuSymbolLibraries.Name = "_gbVisuSymbolLibraries";
			_gbVisuSymbolLibraries.TabStop = false;

			Controls.Add(_tabControl);
			resources.ApplyResources(this, "$this");
			Name = "OptionControl";

			_gbVisuDirectories.ResumeLayout(false);
			_gbVisuDirectories.PerformLayout();
			_gbExtended.ResumeLayout(false);
			_gbExtended.PerformLayout();
			_panelExtended.ResumeLayout(false);
			_panelExtended.PerformLayout();
			_tabControl.ResumeLayout(false);
			_tabPageGeneral.ResumeLayout(false);
			_tabPageVisuSymbolLibraries.ResumeLayout(false);
			_gbVisuSymbolLibraries.ResumeLayout(false);
			ResumeLayout(false);
		}

		public OptionControl()
		{
			InitializeComponent();

			if(!this.DesignMode)
			{
				// The control is embedded only outside design mode and only if it is a
				// UserControl; otherwise the panel stays empty, but it is still loaded here and
				// stored in Save.
				UserControl ctrl = _availableSymbolLibrariesControl as UserControl;
				if(ctrl != null)
				{
					ctrl.Dock = DockStyle.Fill;
					_panelAvailableSymbolLibraries.Controls.Add(ctrl);
				}
			}

			_textBoxGlobalTextListFilePath.Text = OptionHelper.GlobalTextListFilePath;
			_textBoxGlobalImageFilePath.Text = OptionHelper.GlobalVisuImageFilePath;

			_cbGeneralPropertySupport.Checked = OptionHelper.GeneralPropertySupport;
			// Opening values are kept so Save can tell whether the user changed these flags.
			_bGeneralPropertySupportOpen = OptionHelper.GeneralPropertySupport;

			_cbGeneralPropertySupport.Checked = OptionHelper.GeneralPropertySupport;
			_bImplicitChecksForVisualizationPOUsOpen = OptionHelper.ImplicitChecksForVisualizationPOUs;

			_cbActivateImplicitChecksForVisualizationPOUs.Checked = OptionHelper.ImplicitChecksForVisualizationPOUs;

			_cbExtSettings.Checked = OptionHelper.ExtendedSettings;
			// Called directly because setting Checked raises CheckedChanged only if the value
			// actually changes.
			SetExtendedVisibility(_cbExtSettings.Checked);

			_availableSymbolLibrariesControl.LoadSymbolLibraryConfiguration();
		}

		/// <summary>
		/// Always returns true and never assigns stMessage or failedControl.
		/// </summary>
		public bool Save(ref string stMessage, ref Control failedControl)
		{
			OptionHelper.GlobalTextListFilePath = _textBoxGlobalTextListFilePath.Text;
			OptionHelper.GlobalVisuImageFilePath = _textBoxGlobalImageFilePath.Text;

			OptionHelper.GeneralPropertySupport = _cbGeneralPropertySupport.Checked;
			OptionHelper.ImplicitChecksForVisualizationPOUs = _cbActivateImplicitChecksForVisualizationPOUs.Checked;

			OptionHelper.ExtendedSettings = _cbExtSettings.Checked;

			// Compares the opening value with the value just written to OptionHelper, so the
			// provider is only touched on a real change.
			if (_bGeneralPropertySupportOpen != OptionHelper.GeneralPropertySupport)
			{
				UpdateGeneralPropertySupport();
			}
			if (_bImplicitChecksForVisualizationPOUsOpen != OptionHelper.ImplicitChecksForVisualizationPOUs)
			{
				UpdateImplicitChecksForVisualizationPOUs();
			}

			// Runs on every Save, whether or not anything on the symbol-library tab changed.
			_availableSymbolLibrariesControl.StoreSymbolLibraryConfiguration();

			return true;
		}

		private void GlobalTextListFilePathMouseDown(object sender, MouseEventArgs e)
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.Description = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SelectDirectory");
			if (dlg.ShowDialog() == DialogResult.OK)
				_textBoxGlobalTextListFilePath.Text = dlg.SelectedPath;
		}

		private void GlobalImageFilePathMouseDown(object sender, MouseEventArgs e)
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.Description = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SelectDirectory");
			// Image directories are appended with a ";" separator rather than replaced, so "A"
			// plus a chosen "B" gives "A;B".
			if (dlg.ShowDialog() == DialogResult.OK)
				_textBoxGlobalImageFilePath.Text += ";" + dlg.SelectedPath;
		}

		private void _cbExtSettings_CheckedChanged(object sender, EventArgs e)
		{
			SetExtendedVisibility(_cbExtSettings.Checked);
		}

		private void SetExtendedVisibility(bool bVisible)
		{
			try
			{
				SuspendLayout();
				_panelExtended.Visible = bVisible;
				int height = _panelExtended.Height;
				// For compiler versions below this check, the implicit-checks box is hidden and 26
				// is removed from the panel height used for the group box.
				if (!CompilerVersions.GE_V35_16_30)
				{
					_cbActivateImplicitChecksForVisualizationPOUs.Visible = false;
					height -= 26;
				}
				// With a checkbox height of 17 and a panel height of 60 on such a version, height
				// becomes 34, so the group is 17+26+34+5=82 when shown and 43 when collapsed.
				_gbExtended.Height = bVisible ? _cbExtSettings.Height + 26 + height + 5 : _cbExtSettings.Height + 26;
			}
			finally
			{ 
				ResumeLayout();
			}
		}

		private void UpdateGeneralPropertySupport()
		{
			IVisualProjectSettingsProvider provider = APEnvironment.CreateVisualProjectSettings();
			provider.UsePropertyHandling = _cbGeneralPropertySupport.Checked;
		}

		private void UpdateImplicitChecksForVisualizationPOUs()
		{
			IVisualProjectSettingsProvider provider = APEnvironment.CreateVisualProjectSettings();
			// Only a provider that also implements IVisualProjectSettingsProvider2 receives the
			// flag; otherwise the change stays only in OptionHelper.
			if (provider is IVisualProjectSettingsProvider2)
				((IVisualProjectSettingsProvider2) provider).ImplicitChecksForVisualizationPOUs = _cbActivateImplicitChecksForVisualizationPOUs.Checked;
		}
	}
}
