/*
 * Builds a tabbed options page for the visual editor and moves settings between its controls and
 * the static OptionHelper store. The constructor reads every setting into the controls once, and
 * Save writes them back, so the page holds only control state in between. Event handlers keep
 * dependent controls enabled or disabled and fill path and device fields from dialogs. The grid
 * size box keeps an error text through the ErrorProvider, and Save reuses that text when it
 * rejects the value. The global setting tab resolves a stored device string into a device identity
 * that Save can write back.
 */
namespace PELTELOR.ElreVia.VisualEditor
{
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;
	using _3S.ElreVia.Controls.Common;
	using PELTELOR.ElreVia.VisualEditor.Wizards.DeviceSelection;
	using _3S.ElreVia.Core.OnlineHelp;
	
	/// <summary>
	/// Links the page to two online help topics, one per help file name as given.
	/// </summary>
	[AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_dlg_options.htm")]
    [AssociatedOnlineHelpTopicAttribute("core_Visualization.chm::/core_visualeditor_options_home.htm")]
	public class OptionControlUser : UserControl
	{
		private System.Windows.Forms.TabControl _tabControl;
		private System.Windows.Forms.TabPage _tabPageGeneral;
		private System.Windows.Forms.TabPage _tabPageGrid;
		private System.Windows.Forms.GroupBox _gbGrid;
		private System.Windows.Forms.TextBox _tbGridSize;
		private System.Windows.Forms.Label _lbGridSize;
		private System.Windows.Forms.CheckBox _cbGridActive;
		private System.Windows.Forms.CheckBox _cbGridVisible;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.CheckBox _cbAntialiasing;
		private System.Windows.Forms.RadioButton _rbFixed;
		private System.Windows.Forms.RadioButton _rbAnisotropic;
		private System.Windows.Forms.RadioButton _rbIsotropic;
		private System.Windows.Forms.TabPage _tabPageFileOptions;
		private System.Windows.Forms.TextBox _tbStandardTextFile;
		private System.Windows.Forms.GroupBox _gbVisuDirectories;
		private System.Windows.Forms.Label _labelGlobalTextListFilePath;
		private System.Windows.Forms.TextBox _textBoxGlobalTextListFilePath;
		private System.Windows.Forms.Button _buttonGlobalTextListFilePath;
		private System.Windows.Forms.TextBox _textBoxGlobalImageFilePath;
		private System.Windows.Forms.Label _labelGlobalImageFilePath;
		private System.Windows.Forms.Button _buttonGlobalImageFilePath;
		private System.Windows.Forms.Button _btStandardTextFile;
		private System.Windows.Forms.Label _lbStandardTextFile;
		private System.Windows.Forms.CheckBox _cbUseToggleTapVariable;
		private System.Windows.Forms.GroupBox _gbDeviceImage;
        private System.Windows.Forms.CheckBox _cbShowOnline;
		private System.Windows.Forms.CheckBox _cbShowOffline;
		private System.Windows.Forms.CheckBox _cbShowInTemplates;
		private CheckBox _cbUseScalingOptionsForDialogs;
		private TabPage _tabPageGlobalSetting;
		private GroupBox _gBGlobalSetting;
		private RadioButton _rbGS_Device;
		private RadioButton _rbGS_Default;
		private Button _bGS_Device;
		private Label _labelGS1;
		/// <summary>
		/// Device chosen on the global setting tab, from the stored device string or the selection
		/// dialog; null until one of them succeeds, and Save then leaves DeviceInfo untouched.
		/// </summary>
		private _3S.ElreVia.Core.Device.IDeviceIdentification _devId;
		private Label _labelGS3;
		private Label _labelGS2;
		private Label _labelGS_DevVersion;
		private Label _labelGS_DevName;
		private CheckBox _cBGS_DeriveAuto;
        private ToolTip _toolTipGS_Checkbox;
        private CheckBox _cbDebugMode;
		/// <summary>
		/// True only while the constructor loads values, so handlers that react to those
		/// assignments can skip their work.
		/// </summary>
		private bool _bInit;

		/// <summary>
		/// Creates the controls, nests them in tab pages and group boxes, and takes text, size and
		/// position from the resource file. Layout stays suspended until every child is added and
		/// is resumed afterwards, children first.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionControlUser));
			this._cbDebugMode = new System.Windows.Forms.CheckBox();
			this._tabControl = new System.Windows.Forms.TabControl();
			this._tabPageGeneral = new System.Windows.Forms.TabPage();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this._cbUseToggleTapVariable = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._cbUseScalingOptionsForDialogs = new System.Windows.Forms.CheckBox();
			this._gbDeviceImage = new System.Windows.Forms.GroupBox();
			this._cbShowInTemplates = new System.Windows.Forms.CheckBox();
			this._cbShowOnline = new System.Windows.Forms.CheckBox();
			this._cbShowOffline = new System.Windows.Forms.CheckBox();
			this._rbFixed = new System.Windows.Forms.RadioButton();
			this._rbAnisotropic = new System.Windows.Forms.RadioButton();
			this._cbAntialiasing = new System.Windows.Forms.CheckBox();
			this._rbIsotropic = new System.Windows.Forms.RadioButton();
			this._tabPageGrid = new System.Windows.Forms.TabPage();
			this._gbGrid = new System.Windows.Forms.GroupBox();
			this._tbGridSize = new System.Windows.Forms.TextBox();
			this._lbGridSize = new System.Windows.Forms.Label();
			this._cbGridActive = new System.Windows.Forms.CheckBox();
			this._cbGridVisible = new System.Windows.Forms.CheckBox();
			this._tabPageFileOptions = new System.Windows.Forms.TabPage();
			this._tbStandardTextFile = new System.Windows.Forms.TextBox();
			this._gbVisuDirectories = new System.Windows.Forms.GroupBox();
			this._labelGlobalTextListFilePath = new System.Windows.Forms.Label();
			this._textBoxGlobalTextListFilePath = new System.Windows.Forms.TextBox();
			this._buttonGlobalTextListFilePath = new System.Windows.Forms.Button();
			this._textBoxGlobalImageFilePath = new System.Windows.Forms.TextBox();
			this._labelGlobalImageFilePath = new System.Windows.Forms.Label();
			this._buttonGlobalImageFilePath = new System.Windows.Forms.Button();
			this._btStandardTextFile = new System.Windows.Forms.Button();
			this._lbStandardTextFile = new System.Windows.Forms.Label();
			this._tabPageGlobalSetting = new System.Windows.Forms.TabPage();
			this._gBGlobalSetting = new System.Windows.Forms.GroupBox();
			this._cBGS_DeriveAuto = new System.Windows.Forms.CheckBox();
			this._labelGS_DevVersion = new System.Windows.Forms.Label();
			this._labelGS_DevName = new System.Windows.Forms.Label();
			this._labelGS3 = new System.Windows.Forms.Label();
			this._labelGS2 = new System.Windows.Forms.Label();
			this._labelGS1 = new System.Windows.Forms.Label();
			this._bGS_Device = new System.Windows.Forms.Button();
			this._rbGS_Default = new System.Windows.Forms.RadioButton();
			this._rbGS_Device = new System.Windows.Forms.RadioButton();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._toolTipGS_Checkbox = new System.Windows.Forms.ToolTip(this.components);
			this._tabControl.SuspendLayout();
			this._tabPageGeneral.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this._gbDeviceImage.SuspendLayout();
			this._tabPageGrid.SuspendLayout();
			this._gbGrid.SuspendLayout();
			this._tabPageFileOptions.SuspendLayout();
			this._gbVisuDirectories.SuspendLayout();
			this._tabPageGlobalSetting.SuspendLayout();
			this._gBGlobalSetting.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _cbDebugMode
			// 
			resources.ApplyResources(this._cbDebugMode, "_cbDebugMode");
			this._cbDebugMode.Name = "_cbDebugMode";
			// 
			// _tabControl
			// 
			this._tabControl.Controls.Add(this._tabPageGeneral);
			this._tabControl.Controls.Add(this._tabPageGrid);
			this._tabControl.Controls.Add(this._tabPageFileOptions);
			this._tabControl.Controls.Add(this._tabPageGlobalSetting);
			resources.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			// 
			// _tabPageGeneral
			// 
			this._tabPageGeneral.Controls.Add(this.groupBox2);
			this._tabPageGeneral.Controls.Add(this.groupBox1);
			resources.ApplyResources(this._tabPageGeneral, "_tabPageGeneral");
			this._tabPageGeneral.Name = "_tabPageGeneral";
			this._tabPageGeneral.UseVisualStyleBackColor = true;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this._cbUseToggleTapVariable);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// _cbUseToggleTapVariable
			// 
			resources.ApplyResources(this._cbUseToggleTapVariable, "_cbUseToggleTapVariable");
			this._cbUseToggleTapVariable.Name = "_cbUseToggleTapVariable";
			this._cbUseToggleTapVariable.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this._cbUseScalingOptionsForDialogs);
			this.groupBox1.Controls.Add(this._gbDeviceImage);
			this.groupBox1.Controls.Add(this._rbFixed);
			this.groupBox1.Controls.Add(this._rbAnisotropic);
			this.groupBox1.Controls.Add(this._cbAntialiasing);
			this.groupBox1.Controls.Add(this._rbIsotropic);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// _cbUseScalingOptionsForDialogs
			// 
			resources.ApplyResources(this._cbUseScalingOptionsForDialogs, "_cbUseScalingOptionsForDialogs");
			this._cbUseScalingOptionsForDialogs.Name = "_cbUseScalingOptionsForDialogs";
			this._cbUseScalingOptionsForDialogs.UseVisualStyleBackColor = true;
			// 
			// _gbDeviceImage
			// 
			this._gbDeviceImage.Controls.Add(this._cbShowInTemplates);
			this._gbDeviceImage.Controls.Add(this._cbShowOnline);
			this._gbDeviceImage.Controls.Add(this._cbShowOffline);
			resources.ApplyResources(this._gbDeviceImage, "_gbDeviceImage");
			this._gbDeviceImage.Name = "_gbDeviceImage";
			this._gbDeviceImage.TabStop = false;
			// 
			// _cbShowInTemplates
			// 
			resources.ApplyResources(this._cbShowInTemplates, "_cbShowInTemplates");
			this._cbShowInTemplates.Name = "_cbShowInTemplates";
			this._cbShowInTemplates.UseVisualStyleBackColor = true;
			// 
			// _cbShowOnline
			// 
			resources.ApplyResources(this._cbShowOnline, "_cbShowOnline");
			this._cbShowOnline.Name = "_cbShowOnline";
			this._cbShowOnline.UseVisualStyleBackColor = true;
			// 
			// _cbShowOffline
			// 
			resources.ApplyResources(this._cbShowOffline, "_cbShowOffline");
			this._cbShowOffline.Name = "_cbShowOffline";
			this._cbShowOffline.UseVisualStyleBackColor = true;
			this._cbShowOffline.CheckedChanged += new System.EventHandler(this._cbShowOffline_CheckedChanged);
			// 
			// _rbFixed
			// 
			resources.ApplyResources(this._rbFixed, "_rbFixed");
			this._rbFixed.Name = "_rbFixed";
			this._rbFixed.TabStop = true;
			this._rbFixed.UseVisualStyleBackColor = true;
			this._rbFixed.CheckedChanged += new System.EventHandler(this._rbFixed_CheckedChanged);
			// 
			// _rbAnisotropic
			// 
			resources.ApplyResources(this._rbAnisotropic, "_rbAnisotropic");
			this._rbAnisotropic.Name = "_rbAnisotropic";
			this._rbAnisotropic.TabStop = true;
			this._rbAnisotropic.UseVisualStyleBackColor = true;
			this._rbAnisotropic.CheckedChanged += new System.EventHandler(this._rbAnisotropic_CheckedChanged);
			// 
			// _cbAntialiasing
			// 
			resources.ApplyResources(this._cbAntialiasing, "_cbAntialiasing");
			this._cbAntialiasing.Name = "_cbAntialiasing";
			this._cbAntialiasing.UseVisualStyleBackColor = true;
			// 
			// _rbIsotropic
			// 
			resources.ApplyResources(this._rbIsotropic, "_rbIsotropic");
			this._rbIsotropic.Name = "_rbIsotropic";
			this._rbIsotropic.TabStop = true;
			this._rbIsotropic.UseVisualStyleBackColor = true;
			this._rbIsotropic.CheckedChanged += new System.EventHandler(this._rbIsotropic_CheckedChanged);
			// 
			// _tabPageGrid
			// 
			this._tabPageGrid.Controls.Add(this._gbGrid);
			resources.ApplyResources(this._tabPageGrid, "_tabPageGrid");
			this._tabPageGrid.Name = "_tabPageGrid";
			this._tabPageGrid.UseVisualStyleBackColor = true;
			// 
			// _gbGrid
			// 
			resources.ApplyResources(this._gbGrid, "_gbGrid");
			this._gbGrid.Controls.Add(this._tbGridSize);
			this._gbGrid.Controls.Add(this._lbGridSize);
			this._gbGrid.Controls.Add(this._cbGridActive);
			this._gbGrid.Controls.Add(this._cbGridVisible);
			this._gbGrid.Name = "_gbGrid";
			this._gbGrid.TabStop = false;
			// 
			// _tbGridSize
			// 
			resources.ApplyResources(this._tbGridSize, "_tbGridSize");
			this._tbGridSize.Name = "_tbGridSize";
			this._tbGridSize.TextChanged += new System.EventHandler(this._tbGridSize_TextChanged);
			// 
			// _lbGridSize
			// 
			resources.ApplyResources(this._lbGridSize, "_lbGridSize");
			this._lbGridSize.Name = "_lbGridSize";
			// 
			// _cbGridActive
			// 
			resources.ApplyResources(this._cbGridActive, "_cbGridActive");
			this._cbGridActive.Name = "_cbGridActive";
			this._cbGridActive.UseVisualStyleBackColor = true;
			// 
			// _cbGridVisible
			// 
			resources.ApplyResources(this._cbGridVisible, "_cbGridVisible");
			this._cbGridVisible.Name = "_cbGridVisible";
			this._cbGridVisible.UseVisualStyleBackColor = true;
			// 
			// _tabPageFileOptions
			// 
			this._tabPageFileOptions.Controls.Add(this._tbStandardTextFile);
			this._tabPageFileOptions.Controls.Add(this._gbVisuDirectories);
			this._tabPageFileOptions.Controls.Add(this._btStandardTextFile);
			this._tabPageFileOptions.Controls.Add(this._lbStandardTextFile);
			resources.ApplyResources(this._tabPageFileOptions, "_tabPageFileOptions");
			this._tabPageFileOptions.Name = "_tabPageFileOptions";
			this._tabPageFileOptions.UseVisualStyleBackColor = true;
			// 
			// _tbStandardTextFile
			// 
			resources.ApplyResources(this._tbStandardTextFile, "_tbStandardTextFile");
			this._tbStandardTextFile.Name = "_tbStandardTextFile";
			// 
			// _gbVisuDirectories
			// 
			resources.ApplyResources(this._gbVisuDirectories, "_gbVisuDirectories");
			this._gbVisuDirectories.Controls.Add(this._labelGlobalTextListFilePath);
			this._gbVisuDirectories.Controls.Add(this._textBoxGlobalTextListFilePath);
			this._gbVisuDirectories.Controls.Add(this._buttonGlobalTextListFilePath);
			this._gbVisuDirectories.Controls.Add(this._textBoxGlobalImageFilePath);
			this._gbVisuDirectories.Controls.Add(this._labelGlobalImageFilePath);
			this._gbVisuDirectories.Controls.Add(this._buttonGlobalImageFilePath);
			this._gbVisuDirectories.Name = "_gbVisuDirectories";
			this._gbVisuDirectories.TabStop = false;
			// 
			// _labelGlobalTextListFilePath
			// 
			resources.ApplyResources(this._labelGlobalTextListFilePath, "_labelGlobalTextListFilePath");
			this._labelGlobalTextListFilePath.Name = "_labelGlobalTextListFilePath";
			// 
			// _textBoxGlobalTextListFilePath
			// 
			resources.ApplyResources(this._textBoxGlobalTextListFilePath, "_textBoxGlobalTextListFilePath");
			this._textBoxGlobalTextListFilePath.Name = "_textBoxGlobalTextListFilePath";
			// 
			// _buttonGlobalTextListFilePath
			// 
			resources.ApplyResources(this._buttonGlobalTextListFilePath, "_buttonGlobalTextListFilePath");
			this._buttonGlobalTextListFilePath.Name = "_buttonGlobalTextListFilePath";
			this._buttonGlobalTextListFilePath.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GlobalTextListFilePathMouseDown);
			// 
			// _textBoxGlobalImageFilePath
			// 
			resources.ApplyResources(this._textBoxGlobalImageFilePath, "_textBoxGlobalImageFilePath");
			this._textBoxGlobalImageFilePath.Name = "_textBoxGlobalImageFilePath";
			// 
			// _labelGlobalImageFilePath
			// 
			resources.ApplyResources(this._labelGlobalImageFilePath, "_labelGlobalImageFilePath");
			this._labelGlobalImageFilePath.Name = "_labelGlobalImageFilePath";
			// 
			// _buttonGlobalImageFilePath
			// 
			resources.ApplyResources(this._buttonGlobalImageFilePath, "_buttonGlobalImageFilePath");
			this._buttonGlobalImageFilePath.Name = "_buttonGlobalImageFilePath";
			this._buttonGlobalImageFilePath.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GlobalImageFilePathMouseDown);
			// 
			// _btStandardTextFile
			// 
			resources.ApplyResources(this._btStandardTextFile, "_btStandardTextFile");
			this._btStandardTextFile.Name = "_btStandardTextFile";
			this._btStandardTextFile.Click += new System.EventHandler(this._btStandardTextFile_Click);
			// 
			// _lbStandardTextFile
			// 
			resources.ApplyResources(this._lbStandardTextFile, "_lbStandardTextFile");
			this._lbStandardTextFile.Name = "_lbStandardTextFile";
			// 
			// _tabPageGlobalSetting
			// 
			this._tabPageGlobalSetting.Controls.Add(this._gBGlobalSetting);
			resources.ApplyResources(this._tabPageGlobalSetting, "_tabPageGlobalSetting");
			this._tabPageGlobalSetting.Name = "_tabPageGlobalSetting";
			this._tabPageGlobalSetting.UseVisualStyleBackColor = true;
			// 
			// _gBGlobalSetting
			// 
			this._gBGlobalSetting.Controls.Add(this._cBGS_DeriveAuto);
			this._gBGlobalSetting.Controls.Add(this._labelGS_DevVersion);
			this._gBGlobalSetting.Controls.Add(this._rbGS_Default);
			this._gBGlobalSetting.Controls.Add(this._labelGS_DevName);
			this._gBGlobalSetting.Controls.Add(this._rbGS_Device);
			this._gBGlobalSetting.Controls.Add(this._labelGS3);
			this._gBGlobalSetting.Controls.Add(this._bGS_Device);
			this._gBGlobalSetting.Controls.Add(this._labelGS2);
			this._gBGlobalSetting.Controls.Add(this._labelGS1);
			resources.ApplyResources(this._gBGlobalSetting, "_gBGlobalSetting");
			this._gBGlobalSetting.Name = "_gBGlobalSetting";
			this._gBGlobalSetting.TabStop = false;
			// 
			// _cBGS_DeriveAuto
			// 
			resources.ApplyResources(this._cBGS_DeriveAuto, "_cBGS_DeriveAuto");
			this._cBGS_DeriveAuto.Name = "_cBGS_DeriveAuto";
			this._cBGS_DeriveAuto.UseVisualStyleBackColor = true;
			// 
			// _labelGS_DevVersion
			// 
			resources.ApplyResources(this._labelGS_DevVersion, "_labelGS_DevVersion");
			this._labelGS_DevVersion.Name = "_labelGS_DevVersion";
			// 
			// _labelGS_DevName
			// 
			resources.ApplyResources(this._labelGS_DevName, "_labelGS_DevName");
			this._labelGS_DevName.Name = "_labelGS_DevName";
			// 
			// _labelGS3
			// 
			resources.ApplyResources(this._labelGS3, "_labelGS3");
			this._labelGS3.Name = "_labelGS3";
			// 
			// _labelGS2
			// 
			resources.ApplyResources(this._labelGS2, "_labelGS2");
			this._labelGS2.Name = "_labelGS2";
			// 
			// _labelGS1
			// 
			resources.ApplyResources(this._labelGS1, "_labelGS1");
			this._labelGS1.Name = "_labelGS1";
			// 
			// _bGS_Device
			// 
			resources.ApplyResources(this._bGS_Device, "_bGS_Device");
			this._bGS_Device.Name = "_bGS_Device";
			this._bGS_Device.UseVisualStyleBackColor = true;
			this._bGS_Device.Click += new System.EventHandler(this._bGS_Device_Click);
			// 
			// _rbGS_Default
			// 
			resources.ApplyResources(this._rbGS_Default, "_rbGS_Default");
			this._rbGS_Default.Name = "_rbGS_Default";
			this._rbGS_Default.TabStop = true;
			this._rbGS_Default.UseVisualStyleBackColor = true;
			// 
			// _rbGS_Device
			// 
			resources.ApplyResources(this._rbGS_Device, "_rbGS_Device");
			this._rbGS_Device.Name = "_rbGS_Device";
			this._rbGS_Device.TabStop = true;
			this._rbGS_Device.UseVisualStyleBackColor = true;
			this._rbGS_Device.CheckedChanged += new System.EventHandler(this._rbGS_Device_CheckedChanged);
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// OptionControlUser
			// 
			this.Controls.Add(this._tabControl);
			resources.ApplyResources(this, "$this");
			this.Name = "OptionControlUser";
			this._tabControl.ResumeLayout(false);
			this._tabPageGeneral.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this._gbDeviceImage.ResumeLayout(false);
			this._gbDeviceImage.PerformLayout();
			this._tabPageGrid.ResumeLayout(false);
			this._gbGrid.ResumeLayout(false);
			this._gbGrid.PerformLayout();
			this._tabPageFileOptions.ResumeLayout(false);
			this._tabPageFileOptions.PerformLayout();
			this._gbVisuDirectories.ResumeLayout(false);
			this._gbVisuDirectories.PerformLayout();
			this._tabPageGlobalSetting.ResumeLayout(false);
			this._gBGlobalSetting.ResumeLayout(false);
			this._gBGlobalSetting.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);

		}

		public OptionControlUser()
		{
			this.InitializeComponent();

			// Set before any Checked assignment, because those assignments raise CheckedChanged
			// and the device radio handler must not run its enabling logic yet.
			_bInit = true;

			_cbDebugMode.Checked = OptionHelper.UserDebugMode;

			_textBoxGlobalTextListFilePath.Text = OptionHelper.UserGlobalTextListFilePath;
			_textBoxGlobalImageFilePath.Text = OptionHelper.UserGlobalVisuImageFilePath;
			// When neither the user nor the global image path is set, the box shows the current
			// directory as a start value.
			if ((String.IsNullOrEmpty(OptionHelper.UserGlobalVisuImageFilePath) == true) &&
			    (String.IsNullOrEmpty(OptionHelper.GlobalVisuImageFilePath) == true))
			{
				_textBoxGlobalImageFilePath.Text = ".\\";
	
			}
			

			
			// The three scaling radio buttons share one group box, so checking one clears the
			// others; isotropic or anisotropic is set only when the stored mode is best fit.
			_rbFixed.Checked = !OptionHelper.BestFit;
			_cbUseScalingOptionsForDialogs.Checked = OptionHelper.UseScalingOptionsForDialogs;

			if (!_rbFixed.Checked)
			{
				_rbIsotropic.Checked = OptionHelper.ScaleTypeIsotropic;
				_rbAnisotropic.Checked = !_rbIsotropic.Checked;
			}
			
			EnableBestFitFields(!_rbFixed.Checked);
			_cbAntialiasing.Checked = OptionHelper.AntialiasedDrawing;
			_tbStandardTextFile.Text = OptionHelper.StandardTextFile;
			_cbUseToggleTapVariable.Checked = OptionHelper.UseToggleTapVariable;
			_cbGridVisible.Checked = OptionHelper.GridVisible;
			_cbGridActive.Checked = OptionHelper.GridActive;
			_tbGridSize.Text = OptionHelper.GridSize.ToString();
			_cbShowOffline.Checked = OptionHelper.ShowDeviceImageOffline;
			_cbShowOnline.Checked = OptionHelper.ShowDeviceImageOnline;
			_cbShowInTemplates.Checked = OptionHelper.ShowDeviceImageInTemplates;
			// Templates can only be chosen while offline display is on, matching the offline
			// checkbox handler.
			_cbShowInTemplates.Enabled = _cbShowOffline.Checked;
			_rbGS_Default.Checked = !OptionHelper.UseDeviceSetting;
			_rbGS_Device.Checked = OptionHelper.UseDeviceSetting;
			_cBGS_DeriveAuto.Checked = OptionHelper.DeriveDeviceAutomatically;

            // Without device setting the device button, auto derive checkbox and its labels start
            // disabled; when it is on they keep their default enabled state.
            if (!OptionHelper.UseDeviceSetting)
			{
				_bGS_Device.Enabled = false;
				_cBGS_DeriveAuto.Enabled = false;
				_labelGS1.Enabled = false;
				_labelGS2.Enabled = false;
				_labelGS3.Enabled = false;
				_labelGS_DevName.Enabled = false;
				_labelGS_DevVersion.Enabled = false;
			}

			// The stored device string must split into exactly three parts on semicolons, read as
			// id, type and version; any other count leaves the labels and the device identity
			// unset.
			if (OptionHelper.DeviceInfo != string.Empty)
			{
				string[] arrayDevice = OptionHelper.DeviceInfo.Split(new Char[]{';'});
				if (arrayDevice.Length == 3)
				{
					int id = Convert.ToInt32(arrayDevice[0]);
					string type = arrayDevice[1];
					string version = arrayDevice[2];
					_devId = APEnvironment.DeviceRepository.CreateDeviceIdentification(id, type, version);
					_3S.ElreVia.DeviceObject.IDeviceDescription deviceDesc = APEnvironment.DeviceRepository.GetDevice(_devId) as _3S.ElreVia.DeviceObject.IDeviceDescription;
					// A device that the repository cannot return keeps its identity but shows the
					// not available text, and the version label is left as the resource sets it.
					if (deviceDesc != null)
					{
						_labelGS_DevName.Text = deviceDesc.DeviceInfo.Name;
						_labelGS_DevVersion.Text = _devId.Version;
					}
					else
					{
						_labelGS_DevName.Text = Strings.Options_DeviceNotAvailable;
					}
				}
			}

			_toolTipGS_Checkbox.SetToolTip(_cBGS_DeriveAuto, Strings.Options_TooltipDevice);
			_bInit = false;
		}


		/// <summary>
		/// Copies every control value into OptionHelper; a grid size that the page marks as wrong
		/// fails the save with the page's message and the grid size box.
		/// </summary>
		public bool Save(ref string stMessage, ref System.Windows.Forms.Control failedControl)
		{
			OptionHelper.UserDebugMode							= _cbDebugMode.Checked;

			OptionHelper.UserGlobalTextListFilePath				= _textBoxGlobalTextListFilePath.Text;
			OptionHelper.UserGlobalVisuImageFilePath	        = _textBoxGlobalImageFilePath.Text;

 			// Best fit is the opposite of the fixed button; the scale type is saved only in best
 			// fit mode, so a fixed page keeps the last stored scale type.
 			OptionHelper.BestFit								= !_rbFixed.Checked;
			if (!_rbFixed.Checked)
			{
				OptionHelper.ScaleTypeIsotropic					= _rbIsotropic.Checked;
			}

			OptionHelper.UseScalingOptionsForDialogs			= _cbUseScalingOptionsForDialogs.Checked;
			OptionHelper.AntialiasedDrawing						= _cbAntialiasing.Checked;
			OptionHelper.StandardTextFile						= _tbStandardTextFile.Text;
			OptionHelper.UseToggleTapVariable					= _cbUseToggleTapVariable.Checked;
			OptionHelper.GridVisible							= _cbGridVisible.Checked;
			OptionHelper.GridActive								= _cbGridActive.Checked;
			// Only a whole number greater than 1 is stored, as the TextChanged check shows.
			int nGridSize = 0;
			if (int.TryParse(_tbGridSize.Text, out nGridSize) == true && nGridSize > 1)
			{
				OptionHelper.GridSize							= nGridSize;
			}
			else
			{
				// Settings written above stay saved; the device image and global settings below
				// are not written when the grid size is rejected. The message is the text set by
				// the TextChanged handler.
				stMessage = _errorProvider.GetError(_tbGridSize);
				failedControl = _tbGridSize;
				return false;
			}
			OptionHelper.ShowDeviceImageOffline					= _cbShowOffline.Checked;
            OptionHelper.ShowDeviceImageOnline					= _cbShowOnline.Checked;
			OptionHelper.ShowDeviceImageInTemplates				= _cbShowInTemplates.Checked;
			OptionHelper.UseDeviceSetting						= _rbGS_Device.Checked;
			// The device string is written as type, id and version joined by semicolons.
			if (_rbGS_Device.Checked && _devId != null)
			{
				OptionHelper.DeviceInfo							= _devId.Type + ";" + _devId.Id + ";" + _devId.Version;
			}
			OptionHelper.DeriveDeviceAutomatically				= _cBGS_DeriveAuto.Checked;

			return true;
		}

		#region UserEvents

		/// <summary>
		/// Fires on mouse down rather than click, and replaces the text list path with the chosen
		/// folder.
		/// </summary>
		private void GlobalTextListFilePathMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			FolderBrowserDialog fd = new FolderBrowserDialog();
			fd.Description = "Select Directory...";
			if (fd.ShowDialog() == DialogResult.OK)
			{
				_textBoxGlobalTextListFilePath.Text = fd.SelectedPath;
			}
		}

		private void GlobalImageFilePathMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			FolderBrowserDialog fd = new FolderBrowserDialog();
			fd.Description = "Select Directory...";
			if (fd.ShowDialog() == DialogResult.OK)
			{
				// Appends the chosen folder after a semicolon instead of replacing the text, so
				// repeated picks build a list such as ".\;C:\a;C:\b".
				_textBoxGlobalImageFilePath.Text += ";" + fd.SelectedPath ;
			}
		}		
	
		private void _btStandardTextFile_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog fd = new OpenFileDialog();
			fd.Filter = PELTELOR.ElreVia.VisualEditor.Strings.TextListFiles_Filter_Csv;
			fd.Title = PELTELOR.ElreVia.VisualEditor.Strings.ChooseTextListFile_Name;

			// This fixed id keys the dialog's saved state, so the folder and view are restored
			// between uses; the state is stored only when the user confirms.
			Guid typeId = new Guid("{093E623B-96CA-4dd5-A4FD-D10890E2144E}");
			FileDialogHelper.RestoreState(fd, typeId);
			if (fd.ShowDialog(this) == DialogResult.OK)
			{
				FileDialogHelper.StoreState(fd, typeId);
				_tbStandardTextFile.Text = fd.FileName;
			}
		}	
	
		/// <summary>
		/// Sets the error text for anything that is not a whole number above 1 and clears it
		/// otherwise: "2" passes, while "1", "0", "-3" and "abc" all get the message.
		/// </summary>
		private void _tbGridSize_TextChanged(object sender, System.EventArgs e)
		{
			// Get the text from the box
			bool bError = true;
			int nGridSize = 0;

			if (int.TryParse(_tbGridSize.Text, out nGridSize) == true)
			{
				if (nGridSize > 1)
				{
					_errorProvider.SetError(_tbGridSize, null);
					bError = false;
				}
			}

			if (bError == true)
			{
				_errorProvider.SetError(_tbGridSize, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "VisuGridSizeConfiguration_Error"));
				_errorProvider.SetIconAlignment(_tbGridSize, ErrorIconAlignment.MiddleLeft);
			}
		}
	
		private void _cbShowOffline_CheckedChanged(object sender, System.EventArgs e)
		{
			_cbShowInTemplates.Enabled = _cbShowOffline.Checked;
		}

		private void _rbFixed_CheckedChanged(object sender, System.EventArgs e)
		{
			EnableBestFitFields(!_rbFixed.Checked);
		}

		private void _rbIsotropic_CheckedChanged(object sender, System.EventArgs e)
		{
			// Each scaling button raises CheckedChanged both when it is checked and when it is
			// cleared, so enabling is recomputed from the current state of both best fit buttons.
			EnableBestFitFields(_rbIsotropic.Checked || _rbAnisotropic.Checked);
		}

		private void _rbAnisotropic_CheckedChanged(object sender, System.EventArgs e)
		{
			EnableBestFitFields(_rbIsotropic.Checked || _rbAnisotropic.Checked);
		}

		/// <summary>
		/// Only the dialog scaling checkbox depends on best fit; its checked value is kept while it
		/// is disabled and is still saved.
		/// </summary>
		public void EnableBestFitFields(bool bBestFit)
		{
			_cbUseScalingOptionsForDialogs.Enabled	= bBestFit;
		}

		private void _bGS_Device_Click(object sender, System.EventArgs e)
		{
			// The current device is passed in as the dialog's start selection; on cancel the
			// device and labels stay unchanged.
			DeviceSelectionDialog dialog = new DeviceSelectionDialog(_devId);
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				_devId = dialog.SelectedDeviceId;
				_labelGS_DevName.Text = dialog.SelectedDevice.DeviceInfo.Name;
				_labelGS_DevVersion.Text = _devId.Version;
			}
		}

		private void _rbGS_Device_CheckedChanged(object sender, System.EventArgs e)
		{
			// Ignored during construction, where the enabled state is set directly from the stored
			// setting.
			if (!_bInit)
			{
				if (_rbGS_Device.Checked)
				{
					_bGS_Device.Enabled = true;
					_cBGS_DeriveAuto.Enabled = true;
					_labelGS1.Enabled = true;
					_labelGS2.Enabled = true;
					_labelGS3.Enabled = true;
					_labelGS_DevName.Enabled = true;
					_labelGS_DevVersion.Enabled = true;
				}
				else
				{
					_bGS_Device.Enabled = false;
					_cBGS_DeriveAuto.Enabled = false;
					_labelGS1.Enabled = false;
					_labelGS2.Enabled = false;
					_labelGS3.Enabled = false;
					_labelGS_DevName.Enabled = false;
					_labelGS_DevVersion.Enabled = false;
				}
			}
		}
		#endregion


	}
}
