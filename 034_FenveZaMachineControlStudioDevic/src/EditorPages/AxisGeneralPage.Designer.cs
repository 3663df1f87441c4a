namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.EditorPages {
  partial class AxisGeneralPage {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #region Window Forms Designer generated code

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AxisGeneralPage));
      this.expandableGroupBoxAxisSetup = new _3S.ElreVia.Controls.Controls.ExpandableGroupBox();
      this.panelRampMode = new System.Windows.Forms.Panel();
      this.checkBoxEnableSRamps = new System.Windows.Forms.CheckBox();
      this.panelLinkedAxis = new System.Windows.Forms.Panel();
      this.pictureBoxLinkedAxisHelp = new System.Windows.Forms.PictureBox();
      this.autoCompleteComboBoxLinkedAxis = new System.Windows.Forms.ComboBox();
      this.labelLinkedAxis = new System.Windows.Forms.Label();
      this.expandableGroupBoxUnitsSetup = new _3S.ElreVia.Controls.Controls.ExpandableGroupBox();
      this.labelRollOverPositionUserUnits = new System.Windows.Forms.Label();
      this.numericUpDownRollOverPosition = new FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx();
      this.checkBoxEnableRollover = new System.Windows.Forms.CheckBox();
      this.labelRollOverPosition = new System.Windows.Forms.Label();
      this.textBoxCueUserUnits = new _3S.ElreVia.Controls.Controls.TextBoxCue();
      this.labelUserUnits = new System.Windows.Forms.Label();
      this.expandableGroupBoxSampleRate = new _3S.ElreVia.Controls.Controls.ExpandableGroupBox();
      this.linkLabelSampleRate = new System.Windows.Forms.LinkLabel();
      this.PictureBoxResetModeHelp = new System.Windows.Forms.PictureBox();
      this.checkBoxAutoCalculateDecimalPlaces = new System.Windows.Forms.CheckBox();
      this.labelDecimalPlaces = new System.Windows.Forms.Label();
      this.comboBoxResetMode = new System.Windows.Forms.ComboBox();
      this.label2 = new System.Windows.Forms.Label();
      this.expandableGroupBoxGeneral = new _3S.ElreVia.Controls.Controls.ExpandableGroupBox();
      this.panelDecimalPlaces = new System.Windows.Forms.Panel();
      this.numericUpDownDecimalPlaces = new FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx();
      this.panelPersistOffset = new System.Windows.Forms.Panel();
      this.checkBoxPersistAxisOffset = new System.Windows.Forms.CheckBox();
      this.panelResetMode = new System.Windows.Forms.Panel();
      this.errorProviderError = new System.Windows.Forms.ErrorProvider(this.components);
      this.errorProviderWarning = new System.Windows.Forms.ErrorProvider(this.components);
      this.expandableGroupBoxRemoteAxis = new _3S.ElreVia.Controls.Controls.ExpandableGroupBox();
      this.cloneAxisSettingsPanel = new System.Windows.Forms.Panel();
      this.labelMs = new System.Windows.Forms.Label();
      this.ecmpTimeout = new FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx();
      this.labelEcmpTimeout = new System.Windows.Forms.Label();
      this.driveIpAddressPanel = new System.Windows.Forms.Panel();
      this.panel2 = new System.Windows.Forms.Panel();
      this.remoteAxisIpAddress = new FenveZa.ElreVia.DralaTia.WinForms.IpInputBox();
      this.labelIpAddress = new System.Windows.Forms.Label();
      this.driveModelPanel = new System.Windows.Forms.Panel();
      this.pictureBoxCloneAxisHelp = new System.Windows.Forms.PictureBox();
      this.comboBoxDriveModel = new System.Windows.Forms.ComboBox();
      this.label3 = new System.Windows.Forms.Label();
      this.cloneAxisButton = new System.Windows.Forms.Button();
      this.labelRemoteDriveModel = new System.Windows.Forms.Label();
      this.horiztonalScrollPanel = new System.Windows.Forms.Panel();
      this.toolTip = new FenveZa.ElreVia.DralaTia.WinForms.TooltipEx(this.components);
      this.expandableGroupBoxAxisSetup.SuspendLayout();
      this.panelRampMode.SuspendLayout();
      this.panelLinkedAxis.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLinkedAxisHelp)).BeginInit();
      this.expandableGroupBoxUnitsSetup.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRollOverPosition)).BeginInit();
      this.expandableGroupBoxSampleRate.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.PictureBoxResetModeHelp)).BeginInit();
      this.expandableGroupBoxGeneral.SuspendLayout();
      this.panelDecimalPlaces.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDecimalPlaces)).BeginInit();
      this.panelPersistOffset.SuspendLayout();
      this.panelResetMode.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.errorProviderError)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.errorProviderWarning)).BeginInit();
      this.expandableGroupBoxRemoteAxis.SuspendLayout();
      this.cloneAxisSettingsPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.ecmpTimeout)).BeginInit();
      this.driveIpAddressPanel.SuspendLayout();
      this.panel2.SuspendLayout();
      this.driveModelPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCloneAxisHelp)).BeginInit();
      this.SuspendLayout();
      // 
      // expandableGroupBoxAxisSetup
      // 
      this.expandableGroupBoxAxisSetup.BackColor = System.Drawing.Color.Transparent;
      this.expandableGroupBoxAxisSetup.Controls.Add(this.panelRampMode);
      this.expandableGroupBoxAxisSetup.Controls.Add(this.panelLinkedAxis);
      this.expandableGroupBoxAxisSetup.Dock = System.Windows.Forms.DockStyle.Top;
      this.expandableGroupBoxAxisSetup.ExpandedHeight = 83;
      this.expandableGroupBoxAxisSetup.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.expandableGroupBoxAxisSetup.HeaderTooltip = null;
      this.expandableGroupBoxAxisSetup.Location = new System.Drawing.Point(16, 374);
      this.expandableGroupBoxAxisSetup.Name = "expandableGroupBoxAxisSetup";
      this.expandableGroupBoxAxisSetup.Size = new System.Drawing.Size(673, 83);
      this.expandableGroupBoxAxisSetup.TabIndex = 4;
      this.expandableGroupBoxAxisSetup.Text = "Axis Setup";
      // 
      // panelRampMode
      // 
      this.panelRampMode.Controls.Add(this.checkBoxEnableSRamps);
      this.panelRampMode.Dock = System.Windows.Forms.DockStyle.Top;
      this.panelRampMode.Location = new System.Drawing.Point(0, 45);
      this.panelRampMode.Name = "panelRampMode";
      this.panelRampMode.Size = new System.Drawing.Size(673, 30);
      this.panelRampMode.TabIndex = 1;
      // 
      // checkBoxEnableSRamps
      // 
      this.checkBoxEnableSRamps.AutoSize = true;
      this.checkBoxEnableSRamps.Location = new System.Drawing.Point(38, 6);
      this.checkBoxEnableSRamps.Name = "checkBoxEnableSRamps";
      this.checkBoxEnableSRamps.Size = new System.Drawing.Size(103, 17);
      this.checkBoxEnableSRamps.TabIndex = 0;
      this.checkBoxEnableSRamps.Text = "Enable S-Ramps";
      this.checkBoxEnableSRamps.UseVisualStyleBackColor = true;
      this.checkBoxEnableSRamps.CheckedChanged += new System.EventHandler(this.checkBoxEnableSRamps_CheckedChanged);
      // 
      // panelLinkedAxis
      // 
      this.panelLinkedAxis.Controls.Add(this.pictureBoxLinkedAxisHelp);
      this.panelLinkedAxis.Controls.Add(this.autoCompleteComboBoxLinkedAxis);
      this.panelLinkedAxis.Controls.Add(this.labelLinkedAxis);
      this.panelLinkedAxis.Dock = System.Windows.Forms.DockStyle.Top;
      this.panelLinkedAxis.Location = new System.Drawing.Point(0, 18);
      this.panelLinkedAxis.Name = "panelLinkedAxis";
      this.panelLinkedAxis.Size = new System.Drawing.Size(673, 27);
      this.panelLinkedAxis.TabIndex = 0;
      // 
      // pictureBoxLinkedAxisHelp
      // 
      this.pictureBoxLinkedAxisHelp.Cursor = System.Windows.Forms.Cursors.Hand;
      this.pictureBoxLinkedAxisHelp.Image = global::FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Properties.Resources._109_AllAnnotations_Help_16x16_72;
      this.pictureBoxLinkedAxisHelp.Location = new System.Drawing.Point(16, 9);
      this.pictureBoxLinkedAxisHelp.Name = "pictureBoxLinkedAxisHelp";
      this.pictureBoxLinkedAxisHelp.Size = new System.Drawing.Size(16, 16);
      this.pictureBoxLinkedAxisHelp.TabIndex = 1;
      this.pictureBoxLinkedAxisHelp.TabStop = false;
      this.toolTip.SetToolTip(this.pictureBoxLinkedAxisHelp, "Click for more information");
      this.pictureBoxLinkedAxisHelp.Click += new System.EventHandler(this.PictureBoxLinkedAxisHelp_Click);
      // 
      // autoCompleteComboBoxLinkedAxis
      // 
      this.autoCompleteComboBoxLinkedAxis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.autoCompleteComboBoxLinkedAxis.FormattingEnabled = true;
      this.autoCompleteComboBoxLinkedAxis.Location = new System.Drawing.Point(182, 6);
      this.autoCompleteComboBoxLinkedAxis.Name = "autoCompleteComboBoxLinkedAxis";
      this.autoCompleteComboBoxLinkedAxis.Size = new System.Drawing.Size(158, 21);
      this.autoCompleteComboBoxLinkedAxis.TabIndex = 1;
      this.autoCompleteComboBoxLinkedAxis.TextChanged += new System.EventHandler(this.autoCompleteComboBoxLinkedAxis_TextChanged);
      this.autoCompleteComboBoxLinkedAxis.KeyUp += new System.Windows.Forms.KeyEventHandler(this.autoCompleteComboBoxLinkedAxis_TextChanged);
      // 
      // labelLinkedAxis
      // 
      this.labelLinkedAxis.AutoSize = true;
      this.labelLinkedAxis.Location = new System.Drawing.Point(35, 9);
      this.labelLinkedAxis.Name = "labelLinkedAxis";
      this.labelLinkedAxis.Size = new System.Drawing.Size(60, 13);
      this.labelLinkedAxis.TabIndex = 0;
      this.labelLinkedAxis.Text = "Linked Axis";
      // 
      // expandableGroupBoxUnitsSetup
      // 
      this.expandableGroupBoxUnitsSetup.BackColor = System.Drawing.Color.Transparent;
      this.expandableGroupBoxUnitsSetup.Controls.Add(this.labelRollOverPositionUserUnits);
      this.expandableGroupBoxUnitsSetup.Controls.Add(this.numericUpDownRollOverPosition);
      this.expandableGroupBoxUnitsSetup.Controls.Add(this.checkBoxEnableRollover);
      this.expandableGroupBoxUnitsSetup.Controls.Add(this.labelRollOverPosition);
      this.expandableGroupBoxUnitsSetup.Controls.Add(this.textBoxCueUserUnits);
      this.expandableGroupBoxUnitsSetup.Controls.Add(this.labelUserUnits);
      this.expandableGroupBoxUnitsSetup.Dock = System.Windows.Forms.DockStyle.Top;
      this.expandableGroupBoxUnitsSetup.ExpandedHeight = 111;
      this.expandableGroupBoxUnitsSetup.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.expandableGroupBoxUnitsSetup.HeaderTooltip = null;
      this.expandableGroupBoxUnitsSetup.Location = new System.Drawing.Point(16, 263);
      this.expandableGroupBoxUnitsSetup.Name = "expandableGroupBoxUnitsSetup";
      this.expandableGroupBoxUnitsSetup.Size = new System.Drawing.Size(673, 111);
      this.expandableGroupBoxUnitsSetup.TabIndex = 3;
      this.expandableGroupBoxUnitsSetup.Text = "Units";
      // 
      // labelRollOverPositionUserUnits
      // 
      this.labelRollOverPositionUserUnits.AutoSize = true;
      this.labelRollOverPositionUserUnits.Enabled = false;
      this.labelRollOverPositionUserUnits.Location = new System.Drawing.Point(288, 82);
      this.labelRollOverPositionUserUnits.Name = "labelRollOverPositionUserUnits";
      this.labelRollOverPositionUserUnits.Size = new System.Drawing.Size(54, 13);
      this.labelRollOverPositionUserUnits.TabIndex = 5;
      this.labelRollOverPositionUserUnits.Text = "user units";
      // 
      // numericUpDownRollOverPosition
      // 
      this.numericUpDownRollOverPosition.DecimalPlaces = 2;
      this.numericUpDownRollOverPosition.Enabled = false;
      this.numericUpDownRollOverPosition.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
      this.numericUpDownRollOverPosition.Location = new System.Drawing.Point(184, 80);
      this.numericUpDownRollOverPosition.Name = "numericUpDownRollOverPosition";
      this.numericUpDownRollOverPosition.Size = new System.Drawing.Size(98, 21);
      this.numericUpDownRollOverPosition.TabIndex = 4;
      this.numericUpDownRollOverPosition.ValueChanged += new System.EventHandler(this.numericUpDownRollOverPosition_ValueChanged);
      // 
      // checkBoxEnableRollover
      // 
      this.checkBoxEnableRollover.AutoSize = true;
      this.checkBoxEnableRollover.Location = new System.Drawing.Point(38, 58);
      this.checkBoxEnableRollover.Name = "checkBoxEnableRollover";
      this.checkBoxEnableRollover.Size = new System.Drawing.Size(100, 17);
      this.checkBoxEnableRollover.TabIndex = 2;
      this.checkBoxEnableRollover.Text = "Enable Rollover";
      this.checkBoxEnableRollover.UseVisualStyleBackColor = true;
      this.checkBoxEnableRollover.CheckedChanged += new System.EventHandler(this.checkBoxEnableRollover_CheckedChanged);
      this.checkBoxEnableRollover.EnabledChanged += new System.EventHandler(this.checkBoxEnableRollover_EnabledChanged);
      // 
      // labelRollOverPosition
      // 
      this.labelRollOverPosition.AutoSize = true;
      this.labelRollOverPosition.Enabled = false;
      this.labelRollOverPosition.Location = new System.Drawing.Point(37, 82);
      this.labelRollOverPosition.Name = "labelRollOverPosition";
      this.labelRollOverPosition.Size = new System.Drawing.Size(86, 13);
      this.labelRollOverPosition.TabIndex = 3;
      this.labelRollOverPosition.Text = "Rollover Position";
      // 
      // textBoxCueUserUnits
      // 
      this.textBoxCueUserUnits.CueText = "user units";
      this.textBoxCueUserUnits.Location = new System.Drawing.Point(182, 31);
      this.textBoxCueUserUnits.MaxLength = 30;
      this.textBoxCueUserUnits.Name = "textBoxCueUserUnits";
      this.textBoxCueUserUnits.ShowEvenIfFocused = true;
      this.textBoxCueUserUnits.Size = new System.Drawing.Size(286, 21);
      this.textBoxCueUserUnits.TabIndex = 1;
      this.textBoxCueUserUnits.TextChanged += new System.EventHandler(this.textBoxCueUserUnits_TextChanged);
      // 
      // labelUserUnits
      // 
      this.labelUserUnits.AutoSize = true;
      this.labelUserUnits.Location = new System.Drawing.Point(35, 34);
      this.labelUserUnits.Name = "labelUserUnits";
      this.labelUserUnits.Size = new System.Drawing.Size(113, 13);
      this.labelUserUnits.TabIndex = 0;
      this.labelUserUnits.Text = "Refer to User Units as";
      // 
      // expandableGroupBoxSampleRate
      // 
      this.expandableGroupBoxSampleRate.BackColor = System.Drawing.Color.Transparent;
      this.expandableGroupBoxSampleRate.Controls.Add(this.linkLabelSampleRate);
      this.expandableGroupBoxSampleRate.Dock = System.Windows.Forms.DockStyle.Top;
      this.expandableGroupBoxSampleRate.ExpandedHeight = 103;
      this.expandableGroupBoxSampleRate.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.expandableGroupBoxSampleRate.HeaderTooltip = null;
      this.expandableGroupBoxSampleRate.Location = new System.Drawing.Point(16, 457);
      this.expandableGroupBoxSampleRate.Name = "expandableGroupBoxSampleRate";
      this.expandableGroupBoxSampleRate.Padding = new System.Windows.Forms.Padding(35, 16, 35, 35);
      this.expandableGroupBoxSampleRate.Size = new System.Drawing.Size(673, 103);
      this.expandableGroupBoxSampleRate.TabIndex = 5;
      this.expandableGroupBoxSampleRate.Text = "Sample Rate";
      // 
      // linkLabelSampleRate
      // 
      this.linkLabelSampleRate.AutoEllipsis = true;
      this.linkLabelSampleRate.Dock = System.Windows.Forms.DockStyle.Fill;
      this.linkLabelSampleRate.LinkArea = new System.Windows.Forms.LinkArea(46, 81);
      this.linkLabelSampleRate.Location = new System.Drawing.Point(35, 34);
      this.linkLabelSampleRate.Margin = new System.Windows.Forms.Padding(3, 40, 3, 0);
      this.linkLabelSampleRate.Name = "linkLabelSampleRate";
      this.linkLabelSampleRate.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
      this.linkLabelSampleRate.Size = new System.Drawing.Size(603, 85);
      this.linkLabelSampleRate.TabIndex = 0;
      this.linkLabelSampleRate.TabStop = true;
      this.linkLabelSampleRate.Text = "PLCopen is currently scheduled in the {0} task, with a cycle rate of {1}.\r\n\r\nTo " +
    "change the sample rate for PLCopen please change the cycle rate for this task.";
      this.linkLabelSampleRate.UseCompatibleTextRendering = true;
      this.linkLabelSampleRate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelSampleRate_LinkClicked);
      // 
      // PictureBoxResetModeHelp
      // 
      this.PictureBoxResetModeHelp.Cursor = System.Windows.Forms.Cursors.Hand;
      this.PictureBoxResetModeHelp.Image = global::FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Properties.Resources._109_AllAnnotations_Help_16x16_72;
      this.PictureBoxResetModeHelp.Location = new System.Drawing.Point(16, 14);
      this.PictureBoxResetModeHelp.Name = "PictureBoxResetModeHelp";
      this.PictureBoxResetModeHelp.Size = new System.Drawing.Size(16, 16);
      this.PictureBoxResetModeHelp.TabIndex = 21;
      this.PictureBoxResetModeHelp.TabStop = false;
      this.PictureBoxResetModeHelp.Click += new System.EventHandler(this.PictureBoxResetModeHelp_Click);
      // 
      // checkBoxAutoCalculateDecimalPlaces
      // 
      this.checkBoxAutoCalculateDecimalPlaces.AutoSize = true;
      this.checkBoxAutoCalculateDecimalPlaces.Location = new System.Drawing.Point(38, 6);
      this.checkBoxAutoCalculateDecimalPlaces.Name = "checkBoxAutoCalculateDecimalPlaces";
      this.checkBoxAutoCalculateDecimalPlaces.Size = new System.Drawing.Size(166, 17);
      this.checkBoxAutoCalculateDecimalPlaces.TabIndex = 2;
      this.checkBoxAutoCalculateDecimalPlaces.Text = "Auto-calculate decimal places";
      this.checkBoxAutoCalculateDecimalPlaces.UseVisualStyleBackColor = true;
      this.checkBoxAutoCalculateDecimalPlaces.CheckedChanged += new System.EventHandler(this.checkBoxAutoCalculateDecimalPlaces_CheckedChanged);
      // 
      // labelDecimalPlaces
      // 
      this.labelDecimalPlaces.AutoSize = true;
      this.labelDecimalPlaces.Location = new System.Drawing.Point(35, 30);
      this.labelDecimalPlaces.Name = "labelDecimalPlaces";
      this.labelDecimalPlaces.Size = new System.Drawing.Size(76, 13);
      this.labelDecimalPlaces.TabIndex = 3;
      this.labelDecimalPlaces.Text = "Decimal Places";
      // 
      // comboBoxResetMode
      // 
      this.comboBoxResetMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxResetMode.FormattingEnabled = true;
      this.comboBoxResetMode.Location = new System.Drawing.Point(182, 11);
      this.comboBoxResetMode.Name = "comboBoxResetMode";
      this.comboBoxResetMode.Size = new System.Drawing.Size(282, 21);
      this.comboBoxResetMode.TabIndex = 1;
      this.comboBoxResetMode.TextChanged += new System.EventHandler(this.comboBoxResetMode_TextChanged);
      this.comboBoxResetMode.KeyUp += new System.Windows.Forms.KeyEventHandler(this.comboBoxResetMode_TextChanged);
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(35, 14);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(104, 13);
      this.label2.TabIndex = 0;
      this.label2.Text = "Position Reset Mode";
      // 
      // expandableGroupBoxGeneral
      // 
      this.expandableGroupBoxGeneral.BackColor = System.Drawing.Color.Transparent;
      this.expandableGroupBoxGeneral.Controls.Add(this.panelDecimalPlaces);
      this.expandableGroupBoxGeneral.Controls.Add(this.panelPersistOffset);
      this.expandableGroupBoxGeneral.Controls.Add(this.panelResetMode);
      this.expandableGroupBoxGeneral.Dock = System.Windows.Forms.DockStyle.Top;
      this.expandableGroupBoxGeneral.ExpandedHeight = 138;
      this.expandableGroupBoxGeneral.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.expandableGroupBoxGeneral.HeaderTooltip = null;
      this.expandableGroupBoxGeneral.Location = new System.Drawing.Point(16, 125);
      this.expandableGroupBoxGeneral.Name = "expandableGroupBoxGeneral";
      this.expandableGroupBoxGeneral.Size = new System.Drawing.Size(673, 138);
      this.expandableGroupBoxGeneral.TabIndex = 2;
      this.expandableGroupBoxGeneral.Text = "General";
      // 
      // panelDecimalPlaces
      // 
      this.panelDecimalPlaces.Controls.Add(this.checkBoxAutoCalculateDecimalPlaces);
      this.panelDecimalPlaces.Controls.Add(this.numericUpDownDecimalPlaces);
      this.panelDecimalPlaces.Controls.Add(this.labelDecimalPlaces);
      this.panelDecimalPlaces.Dock = System.Windows.Forms.DockStyle.Top;
      this.panelDecimalPlaces.Location = new System.Drawing.Point(0, 73);
      this.panelDecimalPlaces.Name = "panelDecimalPlaces";
      this.panelDecimalPlaces.Size = new System.Drawing.Size(673, 59);
      this.panelDecimalPlaces.TabIndex = 25;
      // 
      // numericUpDownDecimalPlaces
      // 
      this.numericUpDownDecimalPlaces.Location = new System.Drawing.Point(182, 28);
      this.numericUpDownDecimalPlaces.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
      this.numericUpDownDecimalPlaces.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.numericUpDownDecimalPlaces.Name = "numericUpDownDecimalPlaces";
      this.numericUpDownDecimalPlaces.Size = new System.Drawing.Size(98, 21);
      this.numericUpDownDecimalPlaces.TabIndex = 4;
      this.numericUpDownDecimalPlaces.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.numericUpDownDecimalPlaces.ValueChanged += new System.EventHandler(this.numericUpDownDecimalPlaces_ValueChanged);
      // 
      // panelPersistOffset
      // 
      this.panelPersistOffset.Controls.Add(this.checkBoxPersistAxisOffset);
      this.panelPersistOffset.Dock = System.Windows.Forms.DockStyle.Top;
      this.panelPersistOffset.Location = new System.Drawing.Point(0, 50);
      this.panelPersistOffset.Name = "panelPersistOffset";
      this.panelPersistOffset.Size = new System.Drawing.Size(673, 23);
      this.panelPersistOffset.TabIndex = 24;
      // 
      // checkBoxPersistAxisOffset
      // 
      this.checkBoxPersistAxisOffset.AutoSize = true;
      this.checkBoxPersistAxisOffset.Location = new System.Drawing.Point(38, 6);
      this.checkBoxPersistAxisOffset.Name = "checkBoxPersistAxisOffset";
      this.checkBoxPersistAxisOffset.Size = new System.Drawing.Size(227, 17);
      this.checkBoxPersistAxisOffset.TabIndex = 22;
      this.checkBoxPersistAxisOffset.Text = "Persist Axis Offset Between Power Cycles";
      this.checkBoxPersistAxisOffset.UseVisualStyleBackColor = true;
      this.checkBoxPersistAxisOffset.CheckedChanged += new System.EventHandler(this.checkBoxPersistAxisOffset_CheckedChanged);
      // 
      // panelResetMode
      // 
      this.panelResetMode.Controls.Add(this.PictureBoxResetModeHelp);
      this.panelResetMode.Controls.Add(this.label2);
      this.panelResetMode.Controls.Add(this.comboBoxResetMode);
      this.panelResetMode.Dock = System.Windows.Forms.DockStyle.Top;
      this.panelResetMode.Location = new System.Drawing.Point(0, 18);
      this.panelResetMode.Name = "panelResetMode";
      this.panelResetMode.Size = new System.Drawing.Size(673, 32);
      this.panelResetMode.TabIndex = 23;
      // 
      // errorProviderError
      // 
      this.errorProviderError.ContainerControl = this;
      // 
      // errorProviderWarning
      // 
      this.errorProviderWarning.ContainerControl = this;
      // 
      // expandableGroupBoxRemoteAxis
      // 
      this.expandableGroupBoxRemoteAxis.BackColor = System.Drawing.Color.Transparent;
      this.expandableGroupBoxRemoteAxis.Controls.Add(this.cloneAxisSettingsPanel);
      this.expandableGroupBoxRemoteAxis.Controls.Add(this.driveIpAddressPanel);
      this.expandableGroupBoxRemoteAxis.Controls.Add(this.driveModelPanel);
      this.expandableGroupBoxRemoteAxis.Dock = System.Windows.Forms.DockStyle.Top;
      this.expandableGroupBoxRemoteAxis.ExpandedHeight = 109;
      this.expandableGroupBoxRemoteAxis.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.expandableGroupBoxRemoteAxis.HeaderTooltip = null;
      this.expandableGroupBoxRemoteAxis.Location = new System.Drawing.Point(16, 16);
      this.expandableGroupBoxRemoteAxis.Name = "expandableGroupBoxRemoteAxis";
      this.expandableGroupBoxRemoteAxis.Size = new System.Drawing.Size(673, 109);
      this.expandableGroupBoxRemoteAxis.TabIndex = 1;
      this.expandableGroupBoxRemoteAxis.Text = "Remote Drive Setup";
      this.expandableGroupBoxRemoteAxis.Visible = false;
      // 
      // cloneAxisSettingsPanel
      // 
      this.cloneAxisSettingsPanel.Controls.Add(this.labelMs);
      this.cloneAxisSettingsPanel.Controls.Add(this.ecmpTimeout);
      this.cloneAxisSettingsPanel.Controls.Add(this.labelEcmpTimeout);
      this.cloneAxisSettingsPanel.Dock = System.Windows.Forms.DockStyle.Top;
      this.cloneAxisSettingsPanel.Location = new System.Drawing.Point(0, 74);
      this.cloneAxisSettingsPanel.Name = "cloneAxisSettingsPanel";
      this.cloneAxisSettingsPanel.Size = new System.Drawing.Size(673, 28);
      this.cloneAxisSettingsPanel.TabIndex = 24;
      // 
      // labelMs
      // 
      this.labelMs.AutoSize = true;
      this.labelMs.Location = new System.Drawing.Point(251, 9);
      this.labelMs.Name = "labelMs";
      this.labelMs.Size = new System.Drawing.Size(20, 13);
      this.labelMs.TabIndex = 10;
      this.labelMs.Text = "ms";
      // 
      // ecmpTimeout
      // 
      this.ecmpTimeout.Location = new System.Drawing.Point(182, 4);
      this.ecmpTimeout.Maximum = new decimal(new int[] {
            20000,
            0,
            0,
            0});
      this.ecmpTimeout.Minimum = new decimal(new int[] {
            500,
            0,
            0,
            0});
      this.ecmpTimeout.Name = "ecmpTimeout";
      this.ecmpTimeout.Size = new System.Drawing.Size(63, 21);
      this.ecmpTimeout.TabIndex = 9;
      this.ecmpTimeout.Value = new decimal(new int[] {
            2000,
            0,
            0,
            0});
      // 
      // labelEcmpTimeout
      // 
      this.labelEcmpTimeout.AutoSize = true;
      this.labelEcmpTimeout.Location = new System.Drawing.Point(35, 9);
      this.labelEcmpTimeout.Name = "labelEcmpTimeout";
      this.labelEcmpTimeout.Size = new System.Drawing.Size(102, 13);
      this.labelEcmpTimeout.TabIndex = 7;
      this.labelEcmpTimeout.Text = "Connection Timeout";
      // 
      // driveIpAddressPanel
      // 
      this.driveIpAddressPanel.Controls.Add(this.panel2);
      this.driveIpAddressPanel.Controls.Add(this.labelIpAddress);
      this.driveIpAddressPanel.Dock = System.Windows.Forms.DockStyle.Top;
      this.driveIpAddressPanel.Location = new System.Drawing.Point(0, 46);
      this.driveIpAddressPanel.Name = "driveIpAddressPanel";
      this.driveIpAddressPanel.Size = new System.Drawing.Size(673, 28);
      this.driveIpAddressPanel.TabIndex = 23;
      // 
      // panel2
      // 
      this.panel2.BackColor = System.Drawing.Color.White;
      this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panel2.Controls.Add(this.remoteAxisIpAddress);
      this.panel2.Location = new System.Drawing.Point(182, 5);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(108, 21);
      this.panel2.TabIndex = 6;
      // 
      // remoteAxisIpAddress
      // 
      this.remoteAxisIpAddress.BackColor = System.Drawing.Color.White;
      this.remoteAxisIpAddress.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("remoteAxisIpAddress.BackgroundImage")));
      this.remoteAxisIpAddress.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
      this.remoteAxisIpAddress.Location = new System.Drawing.Point(2, 0);
      this.remoteAxisIpAddress.Name = "remoteAxisIpAddress";
      this.remoteAxisIpAddress.Size = new System.Drawing.Size(104, 19);
      this.remoteAxisIpAddress.TabIndex = 23;
      this.remoteAxisIpAddress.IPChanged += new System.EventHandler(this.remoteAxisIpAddress_IPChanged);
      // 
      // labelIpAddress
      // 
      this.labelIpAddress.AutoSize = true;
      this.labelIpAddress.Location = new System.Drawing.Point(35, 9);
      this.labelIpAddress.Name = "labelIpAddress";
      this.labelIpAddress.Size = new System.Drawing.Size(59, 13);
      this.labelIpAddress.TabIndex = 5;
      this.labelIpAddress.Text = "IP Address";
      // 
      // driveModelPanel
      // 
      this.driveModelPanel.Controls.Add(this.pictureBoxCloneAxisHelp);
      this.driveModelPanel.Controls.Add(this.comboBoxDriveModel);
      this.driveModelPanel.Controls.Add(this.label3);
      this.driveModelPanel.Controls.Add(this.cloneAxisButton);
      this.driveModelPanel.Controls.Add(this.labelRemoteDriveModel);
      this.driveModelPanel.Dock = System.Windows.Forms.DockStyle.Top;
      this.driveModelPanel.Location = new System.Drawing.Point(0, 18);
      this.driveModelPanel.Name = "driveModelPanel";
      this.driveModelPanel.Size = new System.Drawing.Size(673, 28);
      this.driveModelPanel.TabIndex = 1;
      // 
      // pictureBoxCloneAxisHelp
      // 
      this.pictureBoxCloneAxisHelp.Cursor = System.Windows.Forms.Cursors.Hand;
      this.pictureBoxCloneAxisHelp.Image = global::FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Properties.Resources._109_AllAnnotations_Help_16x16_72;
      this.pictureBoxCloneAxisHelp.Location = new System.Drawing.Point(363, 9);
      this.pictureBoxCloneAxisHelp.Name = "pictureBoxCloneAxisHelp";
      this.pictureBoxCloneAxisHelp.Size = new System.Drawing.Size(16, 16);
      this.pictureBoxCloneAxisHelp.TabIndex = 25;
      this.pictureBoxCloneAxisHelp.TabStop = false;
      this.pictureBoxCloneAxisHelp.Visible = false;
      this.pictureBoxCloneAxisHelp.Click += new System.EventHandler(this.pictureBoxCloneAxisHelp_Click);
      // 
      // comboBoxDriveModel
      // 
      this.comboBoxDriveModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxDriveModel.FormattingEnabled = true;
      this.comboBoxDriveModel.Location = new System.Drawing.Point(182, 6);
      this.comboBoxDriveModel.Name = "comboBoxDriveModel";
      this.comboBoxDriveModel.Size = new System.Drawing.Size(108, 21);
      this.comboBoxDriveModel.TabIndex = 1;
      this.comboBoxDriveModel.TextChanged += new System.EventHandler(this.comboBoxDriveModel_TextChanged);
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(383, 9);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(99, 13);
      this.label3.TabIndex = 24;
      this.label3.Text = "Clone Axis Settings";
      // 
      // cloneAxisButton
      // 
      this.cloneAxisButton.Location = new System.Drawing.Point(529, 4);
      this.cloneAxisButton.Name = "cloneAxisButton";
      this.cloneAxisButton.Size = new System.Drawing.Size(108, 23);
      this.cloneAxisButton.TabIndex = 23;
      this.cloneAxisButton.Text = "Select Axis ...";
      this.cloneAxisButton.UseVisualStyleBackColor = true;
      this.cloneAxisButton.Click += new System.EventHandler(this.cloneAxisButton_Click);
      // 
      // labelRemoteDriveModel
      // 
      this.labelRemoteDriveModel.AutoSize = true;
      this.labelRemoteDriveModel.Location = new System.Drawing.Point(35, 9);
      this.labelRemoteDriveModel.Name = "labelRemoteDriveModel";
      this.labelRemoteDriveModel.Size = new System.Drawing.Size(63, 13);
      this.labelRemoteDriveModel.TabIndex = 0;
      this.labelRemoteDriveModel.Text = "Drive Model";
      // 
      // horiztonalScrollPanel
      // 
      this.horiztonalScrollPanel.Location = new System.Drawing.Point(0, 0);
      this.horiztonalScrollPanel.Name = "horiztonalScrollPanel";
      this.horiztonalScrollPanel.Size = new System.Drawing.Size(686, 10);
      this.horiztonalScrollPanel.TabIndex = 0;
      // 
      // AxisGeneralPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoScroll = true;
      this.Controls.Add(this.horiztonalScrollPanel);
      this.Controls.Add(this.expandableGroupBoxSampleRate);
      this.Controls.Add(this.expandableGroupBoxAxisSetup);
      this.Controls.Add(this.expandableGroupBoxUnitsSetup);
      this.Controls.Add(this.expandableGroupBoxGeneral);
      this.Controls.Add(this.expandableGroupBoxRemoteAxis);
      this.Name = "AxisGeneralPage";
      this.Padding = new System.Windows.Forms.Padding(16);
      this.Size = new System.Drawing.Size(705, 585);
      this.expandableGroupBoxAxisSetup.ResumeLayout(false);
      this.panelRampMode.ResumeLayout(false);
      this.panelRampMode.PerformLayout();
      this.panelLinkedAxis.ResumeLayout(false);
      this.panelLinkedAxis.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLinkedAxisHelp)).EndInit();
      this.expandableGroupBoxUnitsSetup.ResumeLayout(false);
      this.expandableGroupBoxUnitsSetup.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRollOverPosition)).EndInit();
      this.expandableGroupBoxSampleRate.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.PictureBoxResetModeHelp)).EndInit();
      this.expandableGroupBoxGeneral.ResumeLayout(false);
      this.panelDecimalPlaces.ResumeLayout(false);
      this.panelDecimalPlaces.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDecimalPlaces)).EndInit();
      this.panelPersistOffset.ResumeLayout(false);
      this.panelPersistOffset.PerformLayout();
      this.panelResetMode.ResumeLayout(false);
      this.panelResetMode.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.errorProviderError)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.errorProviderWarning)).EndInit();
      this.expandableGroupBoxRemoteAxis.ResumeLayout(false);
      this.cloneAxisSettingsPanel.ResumeLayout(false);
      this.cloneAxisSettingsPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.ecmpTimeout)).EndInit();
      this.driveIpAddressPanel.ResumeLayout(false);
      this.driveIpAddressPanel.PerformLayout();
      this.panel2.ResumeLayout(false);
      this.driveModelPanel.ResumeLayout(false);
      this.driveModelPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCloneAxisHelp)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion
    private _3S.ElreVia.Controls.Controls.ExpandableGroupBox expandableGroupBoxAxisSetup;
    private _3S.ElreVia.Controls.Controls.ExpandableGroupBox expandableGroupBoxUnitsSetup;
    private System.Windows.Forms.Label labelRollOverPositionUserUnits;
    private FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx numericUpDownRollOverPosition;
    private System.Windows.Forms.CheckBox checkBoxEnableRollover;
    private System.Windows.Forms.Label labelRollOverPosition;
    private _3S.ElreVia.Controls.Controls.TextBoxCue textBoxCueUserUnits;
    private System.Windows.Forms.Label labelUserUnits;
    private _3S.ElreVia.Controls.Controls.ExpandableGroupBox expandableGroupBoxSampleRate;
    private System.Windows.Forms.LinkLabel linkLabelSampleRate;
    private System.Windows.Forms.Panel panelRampMode;
    private System.Windows.Forms.Panel panelLinkedAxis;
    private System.Windows.Forms.ComboBox autoCompleteComboBoxLinkedAxis;
    private System.Windows.Forms.Label labelLinkedAxis;
    private System.Windows.Forms.CheckBox checkBoxEnableSRamps;
    private FenveZa.ElreVia.DralaTia.WinForms.TooltipEx toolTip;
    private System.Windows.Forms.PictureBox pictureBoxLinkedAxisHelp;
    private System.Windows.Forms.PictureBox PictureBoxResetModeHelp;
    private FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx numericUpDownDecimalPlaces;
    private System.Windows.Forms.CheckBox checkBoxAutoCalculateDecimalPlaces;
    private System.Windows.Forms.Label labelDecimalPlaces;
    private System.Windows.Forms.ComboBox comboBoxResetMode;
    private System.Windows.Forms.Label label2;
    private _3S.ElreVia.Controls.Controls.ExpandableGroupBox expandableGroupBoxGeneral;
    private System.Windows.Forms.ErrorProvider errorProviderError;
    private System.Windows.Forms.CheckBox checkBoxPersistAxisOffset;
    private System.Windows.Forms.ErrorProvider errorProviderWarning;
    private System.Windows.Forms.Panel panelResetMode;
    private System.Windows.Forms.Panel panelDecimalPlaces;
    private System.Windows.Forms.Panel panelPersistOffset;
    private _3S.ElreVia.Controls.Controls.ExpandableGroupBox expandableGroupBoxRemoteAxis;
    private System.Windows.Forms.Panel driveModelPanel;
    private System.Windows.Forms.ComboBox comboBoxDriveModel;
    private System.Windows.Forms.Label labelRemoteDriveModel;
    private System.Windows.Forms.Panel horiztonalScrollPanel;
    private System.Windows.Forms.Panel cloneAxisSettingsPanel;
    private System.Windows.Forms.PictureBox pictureBoxCloneAxisHelp;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Button cloneAxisButton;
    private System.Windows.Forms.Panel driveIpAddressPanel;
    private System.Windows.Forms.Panel panel2;
    private FenveZa.ElreVia.DralaTia.WinForms.IpInputBox remoteAxisIpAddress;
    private System.Windows.Forms.Label labelIpAddress;
    private System.Windows.Forms.Label labelEcmpTimeout;
    private FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx ecmpTimeout;
    private System.Windows.Forms.Label labelMs;
  }
}
