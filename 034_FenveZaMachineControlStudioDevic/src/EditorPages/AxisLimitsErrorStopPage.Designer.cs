namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.EditorPages
{
    partial class AxisLimitsErrorStopPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.expandableGroupBoxApplicationLimits = new _3S.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.trapezoidPanel = new System.Windows.Forms.Panel();
            this.trapezoidElementHost = new System.Windows.Forms.Integration.ElementHost();
            this.trapezoidDiagram = new FenveZa.ElreVia.DralaTia.Wpf.TrapezoidDiagram();
            this.labelMaximumApplicationAccelerationUserUnits = new System.Windows.Forms.Label();
            this.numericUpDownMaximumApplicationAcceleration = new FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx();
            this.labelMaximumApplicationAcceleration = new System.Windows.Forms.Label();
            this.labelMaximumApplicationJerkUserUnits = new System.Windows.Forms.Label();
            this.numericUpDownMaximumApplicationJerk = new FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx();
            this.labelMaximumApplicationJerk = new System.Windows.Forms.Label();
            this.labelMaximumApplicationDecelerationUserUnits = new System.Windows.Forms.Label();
            this.numericUpDownMaximumApplicationDeceleration = new FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx();
            this.labelMaximumApplicationDeceleration = new System.Windows.Forms.Label();
            this.labelMaximumApplicationVelocityUserUnits = new System.Windows.Forms.Label();
            this.numericUpDownMaximumApplicationVelocity = new FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx();
            this.labelMaximumApplicationVelocity = new System.Windows.Forms.Label();
            this.expandableGroupBoxSoftwareLimits = new _3S.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.checkBoxEnablePositiveSoftwareLimits = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableNegativeSoftwareLimits = new System.Windows.Forms.CheckBox();
            this.labelPositiveLimitUserUnits = new System.Windows.Forms.Label();
            this.numericUpDownPositiveLimit = new FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx();
            this.labelPositiveLimit = new System.Windows.Forms.Label();
            this.labelNegativeLimitsUserUnits = new System.Windows.Forms.Label();
            this.numericUpDownNegativeLimits = new FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx();
            this.labelNegativeLimits = new System.Windows.Forms.Label();
            this.expandableGroupBoxStopProfile = new _3S.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.labelProfiledStopJerkUserUnits = new System.Windows.Forms.Label();
            this.numericUpDownProfiledStopJerk = new FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx();
            this.labelProfiledStopJerk = new System.Windows.Forms.Label();
            this.labelProfiledStopDeceleration = new System.Windows.Forms.Label();
            this.labelProfiledStopDecelerationUserUnits = new System.Windows.Forms.Label();
            this.numericUpDownProfiledStopDeceleration = new FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx();
            this.expandableGroupBoxPositionLag = new _3S.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.checkBoxEnablePositionLagMonitoring = new System.Windows.Forms.CheckBox();
            this.labelMaximumPositionLagUserUnits = new System.Windows.Forms.Label();
            this.numericUpDownMaximumPositionLag = new FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx();
            this.labelMaximumPositionLag = new System.Windows.Forms.Label();
            this.expandableGroupBoxHomingProfile = new _3S.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.labelHomingJerkUserUnits = new System.Windows.Forms.Label();
            this.numericUpDownHomingJerk = new FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx();
            this.labelHomingJerk = new System.Windows.Forms.Label();
            this.labelHomingAccelerationUserUnits = new System.Windows.Forms.Label();
            this.numericUpDownHomingAcceleration = new FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx();
            this.labelHomingAcceleration = new System.Windows.Forms.Label();
            this.labelHomingDecelerationUserUnits = new System.Windows.Forms.Label();
            this.numericUpDownHomingDeceleration = new FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx();
            this.labelHomingDeceleration = new System.Windows.Forms.Label();
            this.errorProviderWarning3 = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderWarning4 = new System.Windows.Forms.ErrorProvider(this.components);
            this.expandableGroupBoxStopModes = new _3S.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.comboBoxSoftwareLimitStopMode = new System.Windows.Forms.ComboBox();
            this.comboBoxHardwareLimitStopMode = new System.Windows.Forms.ComboBox();
            this.comboBoxErrorStopMode = new System.Windows.Forms.ComboBox();
            this.labelSoftwareLimitStopMode = new System.Windows.Forms.Label();
            this.labelErrorStopMode = new System.Windows.Forms.Label();
            this.labelHardwareLimitStopMode = new System.Windows.Forms.Label();
            this.toolTip = new FenveZa.ElreVia.DralaTia.WinForms.TooltipEx(this.components);
            this.horizontalScrollPanel = new System.Windows.Forms.Panel();
            this.expandableGroupBoxApplicationLimits.SuspendLayout();
            this.trapezoidPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaximumApplicationAcceleration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaximumApplicationJerk)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaximumApplicationDeceleration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaximumApplicationVelocity)).BeginInit();
            this.expandableGroupBoxSoftwareLimits.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPositiveLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNegativeLimits)).BeginInit();
            this.expandableGroupBoxStopProfile.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProfiledStopJerk)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProfiledStopDeceleration)).BeginInit();
            this.expandableGroupBoxPositionLag.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaximumPositionLag)).BeginInit();
            this.expandableGroupBoxHomingProfile.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHomingJerk)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHomingAcceleration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHomingDeceleration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderWarning3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderWarning4)).BeginInit();
            this.expandableGroupBoxStopModes.SuspendLayout();
            this.SuspendLayout();
            // 
            // expandableGroupBoxApplicationLimits
            // 
            this.expandableGroupBoxApplicationLimits.BackColor = System.Drawing.Color.Transparent;
            this.expandableGroupBoxApplicationLimits.Collapsible = true;
            this.expandableGroupBoxApplicationLimits.Controls.Add(this.trapezoidPanel);
            this.expandableGroupBoxApplicationLimits.Controls.Add(this.labelMaximumApplicationAccelerationUserUnits);
            this.expandableGroupBoxApplicationLimits.Controls.Add(this.numericUpDownMaximumApplicationAcceleration);
            this.expandableGroupBoxApplicationLimits.Controls.Add(this.labelMaximumApplicationAcceleration);
            this.expandableGroupBoxApplicationLimits.Controls.Add(this.labelMaximumApplicationJerkUserUnits);
            this.expandableGroupBoxApplicationLimits.Controls.Add(this.numericUpDownMaximumApplicationJerk);
            this.expandableGroupBoxApplicationLimits.Controls.Add(this.labelMaximumApplicationJerk);
            this.expandableGroupBoxApplicationLimits.Controls.Add(this.labelMaximumApplicationDecelerationUserUnits);
            this.expandableGroupBoxApplicationLimits.Controls.Add(this.numericUpDownMaximumApplicationDeceleration);
            this.expandableGroupBoxApplicationLimits.Controls.Add(this.labelMaximumApplicationDeceleration);
            this.expandableGroupBoxApplicationLimits.Controls.Add(this.labelMaximumApplicationVelocityUserUnits);
            this.expandableGroupBoxApplicationLimits.Controls.Add(this.numericUpDownMaximumApplicationVelocity);
            this.expandableGroupBoxApplicationLimits.Controls.Add(this.labelMaximumApplicationVelocity);
            this.expandableGroupBoxApplicationLimits.Dock = System.Windows.Forms.DockStyle.Top;
            this.expandableGroupBoxApplicationLimits.ExpandedHeight = 188;
            this.expandableGroupBoxApplicationLimits.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.expandableGroupBoxApplicationLimits.HeaderTooltip = null;
            this.expandableGroupBoxApplicationLimits.Location = new System.Drawing.Point(16, 16);
            this.expandableGroupBoxApplicationLimits.Name = "expandableGroupBoxApplicationLimits";
            this.expandableGroupBoxApplicationLimits.Size = new System.Drawing.Size(888, 188);
            this.expandableGroupBoxApplicationLimits.TabIndex = 1;
            this.expandableGroupBoxApplicationLimits.Text = "Application Limits";
            // 
            // trapezoidPanel
            // 
            this.trapezoidPanel.Controls.Add(this.trapezoidElementHost);
            this.trapezoidPanel.Location = new System.Drawing.Point(425, 21);
            this.trapezoidPanel.Name = "trapezoidPanel";
            this.trapezoidPanel.Size = new System.Drawing.Size(400, 160);
            this.trapezoidPanel.TabIndex = 12;
            // 
            // trapezoidElementHost
            // 
            this.trapezoidElementHost.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.trapezoidElementHost.Location = new System.Drawing.Point(0, 10);
            this.trapezoidElementHost.Name = "trapezoidElementHost";
            this.trapezoidElementHost.Size = new System.Drawing.Size(400, 150);
            this.trapezoidElementHost.TabIndex = 0;
            this.trapezoidElementHost.Child = this.trapezoidDiagram;
            // 
            // labelMaximumApplicationAccelerationUserUnits
            // 
            this.labelMaximumApplicationAccelerationUserUnits.AutoSize = true;
            this.labelMaximumApplicationAccelerationUserUnits.Location = new System.Drawing.Point(306, 60);
            this.labelMaximumApplicationAccelerationUserUnits.Name = "labelMaximumApplicationAccelerationUserUnits";
            this.labelMaximumApplicationAccelerationUserUnits.Size = new System.Drawing.Size(68, 13);
            this.labelMaximumApplicationAccelerationUserUnits.TabIndex = 5;
            this.labelMaximumApplicationAccelerationUserUnits.Text = "user units/s²";
            // 
            // numericUpDownMaximumApplicationAcceleration
            // 
            this.numericUpDownMaximumApplicationAcceleration.Location = new System.Drawing.Point(195, 58);
            this.numericUpDownMaximumApplicationAcceleration.Name = "numericUpDownMaximumApplicationAcceleration";
            this.numericUpDownMaximumApplicationAcceleration.Size = new System.Drawing.Size(105, 21);
            this.numericUpDownMaximumApplicationAcceleration.TabIndex = 4;
            this.numericUpDownMaximumApplicationAcceleration.ValueChanged += new System.EventHandler(this.numericUpDownMaximumApplicationAcceleration_ValueChanged);
            // 
            // labelMaximumApplicationAcceleration
            // 
            this.labelMaximumApplicationAcceleration.AutoSize = true;
            this.labelMaximumApplicationAcceleration.Location = new System.Drawing.Point(35, 60);
            this.labelMaximumApplicationAcceleration.Name = "labelMaximumApplicationAcceleration";
            this.labelMaximumApplicationAcceleration.Size = new System.Drawing.Size(113, 13);
            this.labelMaximumApplicationAcceleration.TabIndex = 3;
            this.labelMaximumApplicationAcceleration.Text = "Maximum Acceleration";
            // 
            // labelMaximumApplicationJerkUserUnits
            // 
            this.labelMaximumApplicationJerkUserUnits.AutoSize = true;
            this.labelMaximumApplicationJerkUserUnits.Location = new System.Drawing.Point(306, 112);
            this.labelMaximumApplicationJerkUserUnits.Name = "labelMaximumApplicationJerkUserUnits";
            this.labelMaximumApplicationJerkUserUnits.Size = new System.Drawing.Size(68, 13);
            this.labelMaximumApplicationJerkUserUnits.TabIndex = 11;
            this.labelMaximumApplicationJerkUserUnits.Text = "user units/s³";
            // 
            // numericUpDownMaximumApplicationJerk
            // 
            this.numericUpDownMaximumApplicationJerk.Location = new System.Drawing.Point(195, 110);
            this.numericUpDownMaximumApplicationJerk.Name = "numericUpDownMaximumApplicationJerk";
            this.numericUpDownMaximumApplicationJerk.Size = new System.Drawing.Size(105, 21);
            this.numericUpDownMaximumApplicationJerk.TabIndex = 10;
            this.numericUpDownMaximumApplicationJerk.ValueChanged += new System.EventHandler(this.numericUpDownMaximumApplicationJerk_ValueChanged);
            // 
            // labelMaximumApplicationJerk
            // 
            this.labelMaximumApplicationJerk.AutoSize = true;
            this.labelMaximumApplicationJerk.Location = new System.Drawing.Point(35, 112);
            this.labelMaximumApplicationJerk.Name = "labelMaximumApplicationJerk";
            this.labelMaximumApplicationJerk.Size = new System.Drawing.Size(74, 13);
            this.labelMaximumApplicationJerk.TabIndex = 9;
            this.labelMaximumApplicationJerk.Text = "Maximum Jerk";
            // 
            // labelMaximumApplicationDecelerationUserUnits
            // 
            this.labelMaximumApplicationDecelerationUserUnits.AutoSize = true;
            this.labelMaximumApplicationDecelerationUserUnits.Location = new System.Drawing.Point(306, 86);
            this.labelMaximumApplicationDecelerationUserUnits.Name = "labelMaximumApplicationDecelerationUserUnits";
            this.labelMaximumApplicationDecelerationUserUnits.Size = new System.Drawing.Size(68, 13);
            this.labelMaximumApplicationDecelerationUserUnits.TabIndex = 8;
            this.labelMaximumApplicationDecelerationUserUnits.Text = "user units/s²";
            // 
            // numericUpDownMaximumApplicationDeceleration
            // 
            this.numericUpDownMaximumApplicationDeceleration.Location = new System.Drawing.Point(195, 84);
            this.numericUpDownMaximumApplicationDeceleration.Name = "numericUpDownMaximumApplicationDeceleration";
            this.numericUpDownMaximumApplicationDeceleration.Size = new System.Drawing.Size(105, 21);
            this.numericUpDownMaximumApplicationDeceleration.TabIndex = 7;
            this.numericUpDownMaximumApplicationDeceleration.ValueChanged += new System.EventHandler(this.numericUpDownMaximumApplicationDeceleration_ValueChanged);
            // 
            // labelMaximumApplicationDeceleration
            // 
            this.labelMaximumApplicationDeceleration.AutoSize = true;
            this.labelMaximumApplicationDeceleration.Location = new System.Drawing.Point(35, 86);
            this.labelMaximumApplicationDeceleration.Name = "labelMaximumApplicationDeceleration";
            this.labelMaximumApplicationDeceleration.Size = new System.Drawing.Size(114, 13);
            this.labelMaximumApplicationDeceleration.TabIndex = 6;
            this.labelMaximumApplicationDeceleration.Text = "Maximum Deceleration";
            // 
            // labelMaximumApplicationVelocityUserUnits
            // 
            this.labelMaximumApplicationVelocityUserUnits.AutoSize = true;
            this.labelMaximumApplicationVelocityUserUnits.Location = new System.Drawing.Point(306, 34);
            this.labelMaximumApplicationVelocityUserUnits.Name = "labelMaximumApplicationVelocityUserUnits";
            this.labelMaximumApplicationVelocityUserUnits.Size = new System.Drawing.Size(63, 13);
            this.labelMaximumApplicationVelocityUserUnits.TabIndex = 2;
            this.labelMaximumApplicationVelocityUserUnits.Text = "user units/s";
            // 
            // numericUpDownMaximumApplicationVelocity
            // 
            this.numericUpDownMaximumApplicationVelocity.Location = new System.Drawing.Point(195, 32);
            this.numericUpDownMaximumApplicationVelocity.Name = "numericUpDownMaximumApplicationVelocity";
            this.numericUpDownMaximumApplicationVelocity.Size = new System.Drawing.Size(105, 21);
            this.numericUpDownMaximumApplicationVelocity.TabIndex = 1;
            this.numericUpDownMaximumApplicationVelocity.ValueChanged += new System.EventHandler(this.numericUpDownMaximumApplicationVelocity_ValueChanged);
            // 
            // labelMaximumApplicationVelocity
            // 
            this.labelMaximumApplicationVelocity.AutoSize = true;
            this.labelMaximumApplicationVelocity.Location = new System.Drawing.Point(35, 34);
            this.labelMaximumApplicationVelocity.Name = "labelMaximumApplicationVelocity";
            this.labelMaximumApplicationVelocity.Size = new System.Drawing.Size(91, 13);
            this.labelMaximumApplicationVelocity.TabIndex = 0;
            this.labelMaximumApplicationVelocity.Text = "Maximum Velocity";
            // 
            // expandableGroupBoxSoftwareLimits
            // 
            this.expandableGroupBoxSoftwareLimits.BackColor = System.Drawing.Color.Transparent;
            this.expandableGroupBoxSoftwareLimits.Collapsible = true;
            this.expandableGroupBoxSoftwareLimits.Controls.Add(this.checkBoxEnablePositiveSoftwareLimits);
            this.expandableGroupBoxSoftwareLimits.Controls.Add(this.checkBoxEnableNegativeSoftwareLimits);
            this.expandableGroupBoxSoftwareLimits.Controls.Add(this.labelPositiveLimitUserUnits);
            this.expandableGroupBoxSoftwareLimits.Controls.Add(this.numericUpDownPositiveLimit);
            this.expandableGroupBoxSoftwareLimits.Controls.Add(this.labelPositiveLimit);
            this.expandableGroupBoxSoftwareLimits.Controls.Add(this.labelNegativeLimitsUserUnits);
            this.expandableGroupBoxSoftwareLimits.Controls.Add(this.numericUpDownNegativeLimits);
            this.expandableGroupBoxSoftwareLimits.Controls.Add(this.labelNegativeLimits);
            this.expandableGroupBoxSoftwareLimits.Dock = System.Windows.Forms.DockStyle.Top;
            this.expandableGroupBoxSoftwareLimits.ExpandedHeight = 140;
            this.expandableGroupBoxSoftwareLimits.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.expandableGroupBoxSoftwareLimits.HeaderTooltip = null;
            this.expandableGroupBoxSoftwareLimits.Location = new System.Drawing.Point(16, 538);
            this.expandableGroupBoxSoftwareLimits.Name = "expandableGroupBoxSoftwareLimits";
            this.expandableGroupBoxSoftwareLimits.Size = new System.Drawing.Size(888, 140);
            this.expandableGroupBoxSoftwareLimits.TabIndex = 5;
            this.expandableGroupBoxSoftwareLimits.Text = "Software Limits";
            this.expandableGroupBoxSoftwareLimits.Visible = false;
            // 
            // checkBoxEnablePositiveSoftwareLimits
            // 
            this.checkBoxEnablePositiveSoftwareLimits.AutoSize = true;
            this.checkBoxEnablePositiveSoftwareLimits.Checked = true;
            this.checkBoxEnablePositiveSoftwareLimits.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxEnablePositiveSoftwareLimits.Location = new System.Drawing.Point(38, 34);
            this.checkBoxEnablePositiveSoftwareLimits.Name = "checkBoxEnablePositiveSoftwareLimits";
            this.checkBoxEnablePositiveSoftwareLimits.Size = new System.Drawing.Size(122, 17);
            this.checkBoxEnablePositiveSoftwareLimits.TabIndex = 0;
            this.checkBoxEnablePositiveSoftwareLimits.Text = "Enable Positive Limit";
            this.checkBoxEnablePositiveSoftwareLimits.UseVisualStyleBackColor = true;
            this.checkBoxEnablePositiveSoftwareLimits.CheckedChanged += new System.EventHandler(this.checkBoxEnablePositiveSoftwareLimits_CheckedChanged);
            // 
            // checkBoxEnableNegativeSoftwareLimits
            // 
            this.checkBoxEnableNegativeSoftwareLimits.AutoSize = true;
            this.checkBoxEnableNegativeSoftwareLimits.Location = new System.Drawing.Point(38, 86);
            this.checkBoxEnableNegativeSoftwareLimits.Name = "checkBoxEnableNegativeSoftwareLimits";
            this.checkBoxEnableNegativeSoftwareLimits.Size = new System.Drawing.Size(128, 17);
            this.checkBoxEnableNegativeSoftwareLimits.TabIndex = 4;
            this.checkBoxEnableNegativeSoftwareLimits.Text = "Enable Negative Limit";
            this.checkBoxEnableNegativeSoftwareLimits.UseVisualStyleBackColor = true;
            this.checkBoxEnableNegativeSoftwareLimits.CheckedChanged += new System.EventHandler(this.checkBoxEnableNegativeSoftwareLimits_CheckedChanged);
            // 
            // labelPositiveLimitUserUnits
            // 
            this.labelPositiveLimitUserUnits.AutoSize = true;
            this.labelPositiveLimitUserUnits.Location = new System.Drawing.Point(306, 60);
            this.labelPositiveLimitUserUnits.Name = "labelPositiveLimitUserUnits";
            this.labelPositiveLimitUserUnits.Size = new System.Drawing.Size(54, 13);
            this.labelPositiveLimitUserUnits.TabIndex = 3;
            this.labelPositiveLimitUserUnits.Text = "user units";
            // 
            // numericUpDownPositiveLimit
            // 
            this.numericUpDownPositiveLimit.Enabled = false;
            this.numericUpDownPositiveLimit.Location = new System.Drawing.Point(195, 58);
            this.numericUpDownPositiveLimit.Name = "numericUpDownPositiveLimit";
            this.numericUpDownPositiveLimit.Size = new System.Drawing.Size(105, 21);
            this.numericUpDownPositiveLimit.TabIndex = 2;
            this.numericUpDownPositiveLimit.ValueChanged += new System.EventHandler(this.numericUpDownPositiveLimit_ValueChanged);
            // 
            // labelPositiveLimit
            // 
            this.labelPositiveLimit.AutoSize = true;
            this.labelPositiveLimit.Location = new System.Drawing.Point(35, 60);
            this.labelPositiveLimit.Name = "labelPositiveLimit";
            this.labelPositiveLimit.Size = new System.Drawing.Size(68, 13);
            this.labelPositiveLimit.TabIndex = 1;
            this.labelPositiveLimit.Text = "Positive Limit";
            // 
            // labelNegativeLimitsUserUnits
            // 
            this.labelNegativeLimitsUserUnits.AutoSize = true;
            this.labelNegativeLimitsUserUnits.Location = new System.Drawing.Point(306, 112);
            this.labelNegativeLimitsUserUnits.Name = "labelNegativeLimitsUserUnits";
            this.labelNegativeLimitsUserUnits.Size = new System.Drawing.Size(54, 13);
            this.labelNegativeLimitsUserUnits.TabIndex = 7;
            this.labelNegativeLimitsUserUnits.Text = "user units";
            // 
            // numericUpDownNegativeLimits
            // 
            this.numericUpDownNegativeLimits.Enabled = false;
            this.numericUpDownNegativeLimits.Location = new System.Drawing.Point(195, 110);
            this.numericUpDownNegativeLimits.Name = "numericUpDownNegativeLimits";
            this.numericUpDownNegativeLimits.Size = new System.Drawing.Size(105, 21);
            this.numericUpDownNegativeLimits.TabIndex = 6;
            this.numericUpDownNegativeLimits.ValueChanged += new System.EventHandler(this.numericUpDownNegativeLimits_ValueChanged);
            // 
            // labelNegativeLimits
            // 
            this.labelNegativeLimits.AutoSize = true;
            this.labelNegativeLimits.Location = new System.Drawing.Point(35, 112);
            this.labelNegativeLimits.Name = "labelNegativeLimits";
            this.labelNegativeLimits.Size = new System.Drawing.Size(74, 13);
            this.labelNegativeLimits.TabIndex = 5;
            this.labelNegativeLimits.Text = "Negative Limit";
            // 
            // expandableGroupBoxStopProfile
            // 
            this.expandableGroupBoxStopProfile.BackColor = System.Drawing.Color.Transparent;
            this.expandableGroupBoxStopProfile.Collapsible = true;
            this.expandableGroupBoxStopProfile.Controls.Add(this.labelProfiledStopJerkUserUnits);
            this.expandableGroupBoxStopProfile.Controls.Add(this.numericUpDownProfiledStopJerk);
            this.expandableGroupBoxStopProfile.Controls.Add(this.labelProfiledStopJerk);
            this.expandableGroupBoxStopProfile.Controls.Add(this.labelProfiledStopDeceleration);
            this.expandableGroupBoxStopProfile.Controls.Add(this.labelProfiledStopDecelerationUserUnits);
            this.expandableGroupBoxStopProfile.Controls.Add(this.numericUpDownProfiledStopDeceleration);
            this.expandableGroupBoxStopProfile.Dock = System.Windows.Forms.DockStyle.Top;
            this.expandableGroupBoxStopProfile.ExpandedHeight = 91;
            this.expandableGroupBoxStopProfile.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.expandableGroupBoxStopProfile.HeaderTooltip = null;
            this.expandableGroupBoxStopProfile.Location = new System.Drawing.Point(16, 326);
            this.expandableGroupBoxStopProfile.Name = "expandableGroupBoxStopProfile";
            this.expandableGroupBoxStopProfile.Size = new System.Drawing.Size(888, 91);
            this.expandableGroupBoxStopProfile.TabIndex = 3;
            this.expandableGroupBoxStopProfile.Text = "Stop Profile";
            // 
            // labelProfiledStopJerkUserUnits
            // 
            this.labelProfiledStopJerkUserUnits.AutoSize = true;
            this.labelProfiledStopJerkUserUnits.Location = new System.Drawing.Point(306, 61);
            this.labelProfiledStopJerkUserUnits.Name = "labelProfiledStopJerkUserUnits";
            this.labelProfiledStopJerkUserUnits.Size = new System.Drawing.Size(68, 13);
            this.labelProfiledStopJerkUserUnits.TabIndex = 5;
            this.labelProfiledStopJerkUserUnits.Text = "user units/s³";
            // 
            // numericUpDownProfiledStopJerk
            // 
            this.numericUpDownProfiledStopJerk.Location = new System.Drawing.Point(195, 59);
            this.numericUpDownProfiledStopJerk.Name = "numericUpDownProfiledStopJerk";
            this.numericUpDownProfiledStopJerk.Size = new System.Drawing.Size(105, 21);
            this.numericUpDownProfiledStopJerk.TabIndex = 4;
            this.numericUpDownProfiledStopJerk.ValueChanged += new System.EventHandler(this.numericUpDownProfiledStopJerk_ValueChanged);
            // 
            // labelProfiledStopJerk
            // 
            this.labelProfiledStopJerk.AutoSize = true;
            this.labelProfiledStopJerk.Location = new System.Drawing.Point(35, 61);
            this.labelProfiledStopJerk.Name = "labelProfiledStopJerk";
            this.labelProfiledStopJerk.Size = new System.Drawing.Size(27, 13);
            this.labelProfiledStopJerk.TabIndex = 3;
            this.labelProfiledStopJerk.Text = "Jerk";
            // 
            // labelProfiledStopDeceleration
            // 
            this.labelProfiledStopDeceleration.AutoSize = true;
            this.labelProfiledStopDeceleration.Location = new System.Drawing.Point(35, 34);
            this.labelProfiledStopDeceleration.Name = "labelProfiledStopDeceleration";
            this.labelProfiledStopDeceleration.Size = new System.Drawing.Size(67, 13);
            this.labelProfiledStopDeceleration.TabIndex = 0;
            this.labelProfiledStopDeceleration.Text = "Deceleration";
            // 
            // labelProfiledStopDecelerationUserUnits
            // 
            this.labelProfiledStopDecelerationUserUnits.AutoSize = true;
            this.labelProfiledStopDecelerationUserUnits.Location = new System.Drawing.Point(306, 34);
            this.labelProfiledStopDecelerationUserUnits.Name = "labelProfiledStopDecelerationUserUnits";
            this.labelProfiledStopDecelerationUserUnits.Size = new System.Drawing.Size(68, 13);
            this.labelProfiledStopDecelerationUserUnits.TabIndex = 2;
            this.labelProfiledStopDecelerationUserUnits.Text = "user units/s²";
            // 
            // numericUpDownProfiledStopDeceleration
            // 
            this.numericUpDownProfiledStopDeceleration.Location = new System.Drawing.Point(195, 32);
            this.numericUpDownProfiledStopDeceleration.Name = "numericUpDownProfiledStopDeceleration";
            this.numericUpDownProfiledStopDeceleration.Size = new System.Drawing.Size(105, 21);
            this.numericUpDownProfiledStopDeceleration.TabIndex = 1;
            this.numericUpDownProfiledStopDeceleration.ValueChanged += new System.EventHandler(this.numericUpDownProfiledStopDeceleration_ValueChanged);
            // 
            // expandableGroupBoxPositionLag
            // 
            this.expandableGroupBoxPositionLag.BackColor = System.Drawing.Color.Transparent;
            this.expandableGroupBoxPositionLag.Collapsible = true;
            this.expandableGroupBoxPositionLag.Controls.Add(this.checkBoxEnablePositionLagMonitoring);
            this.expandableGroupBoxPositionLag.Controls.Add(this.labelMaximumPositionLagUserUnits);
            this.expandableGroupBoxPositionLag.Controls.Add(this.numericUpDownMaximumPositionLag);
            this.expandableGroupBoxPositionLag.Controls.Add(this.labelMaximumPositionLag);
            this.expandableGroupBoxPositionLag.Dock = System.Windows.Forms.DockStyle.Top;
            this.expandableGroupBoxPositionLag.ExpandedHeight = 96;
            this.expandableGroupBoxPositionLag.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.expandableGroupBoxPositionLag.HeaderTooltip = null;
            this.expandableGroupBoxPositionLag.Location = new System.Drawing.Point(16, 678);
            this.expandableGroupBoxPositionLag.Name = "expandableGroupBoxPositionLag";
            this.expandableGroupBoxPositionLag.Size = new System.Drawing.Size(888, 96);
            this.expandableGroupBoxPositionLag.TabIndex = 6;
            this.expandableGroupBoxPositionLag.Text = "Position Lag";
            this.expandableGroupBoxPositionLag.Visible = false;
            // 
            // checkBoxEnablePositionLagMonitoring
            // 
            this.checkBoxEnablePositionLagMonitoring.AutoSize = true;
            this.checkBoxEnablePositionLagMonitoring.Checked = true;
            this.checkBoxEnablePositionLagMonitoring.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxEnablePositionLagMonitoring.Location = new System.Drawing.Point(38, 33);
            this.checkBoxEnablePositionLagMonitoring.Name = "checkBoxEnablePositionLagMonitoring";
            this.checkBoxEnablePositionLagMonitoring.Size = new System.Drawing.Size(171, 17);
            this.checkBoxEnablePositionLagMonitoring.TabIndex = 0;
            this.checkBoxEnablePositionLagMonitoring.Text = "Enable Position Lag Monitoring";
            this.checkBoxEnablePositionLagMonitoring.UseVisualStyleBackColor = true;
            this.checkBoxEnablePositionLagMonitoring.CheckedChanged += new System.EventHandler(this.checkBoxEnablePositionLagMonitoring_CheckedChanged);
            // 
            // labelMaximumPositionLagUserUnits
            // 
            this.labelMaximumPositionLagUserUnits.AutoSize = true;
            this.labelMaximumPositionLagUserUnits.Location = new System.Drawing.Point(306, 60);
            this.labelMaximumPositionLagUserUnits.Name = "labelMaximumPositionLagUserUnits";
            this.labelMaximumPositionLagUserUnits.Size = new System.Drawing.Size(54, 13);
            this.labelMaximumPositionLagUserUnits.TabIndex = 3;
            this.labelMaximumPositionLagUserUnits.Text = "user units";
            // 
            // numericUpDownMaximumPositionLag
            // 
            this.numericUpDownMaximumPositionLag.Enabled = false;
            this.numericUpDownMaximumPositionLag.Location = new System.Drawing.Point(195, 58);
            this.numericUpDownMaximumPositionLag.Name = "numericUpDownMaximumPositionLag";
            this.numericUpDownMaximumPositionLag.Size = new System.Drawing.Size(105, 21);
            this.numericUpDownMaximumPositionLag.TabIndex = 2;
            this.numericUpDownMaximumPositionLag.ValueChanged += new System.EventHandler(this.numericUpDownMaximumPositionLag_ValueChanged);
            // 
            // labelMaximumPositionLag
            // 
            this.labelMaximumPositionLag.AutoSize = true;
            this.labelMaximumPositionLag.Location = new System.Drawing.Point(35, 60);
            this.labelMaximumPositionLag.Name = "labelMaximumPositionLag";
            this.labelMaximumPositionLag.Size = new System.Drawing.Size(111, 13);
            this.labelMaximumPositionLag.TabIndex = 1;
            this.labelMaximumPositionLag.Text = "Maximum Position Lag";
            // 
            // expandableGroupBoxHomingProfile
            // 
            this.expandableGroupBoxHomingProfile.BackColor = System.Drawing.Color.Transparent;
            this.expandableGroupBoxHomingProfile.Collapsible = true;
            this.expandableGroupBoxHomingProfile.Controls.Add(this.labelHomingJerkUserUnits);
            this.expandableGroupBoxHomingProfile.Controls.Add(this.numericUpDownHomingJerk);
            this.expandableGroupBoxHomingProfile.Controls.Add(this.labelHomingJerk);
            this.expandableGroupBoxHomingProfile.Controls.Add(this.labelHomingAccelerationUserUnits);
            this.expandableGroupBoxHomingProfile.Controls.Add(this.numericUpDownHomingAcceleration);
            this.expandableGroupBoxHomingProfile.Controls.Add(this.labelHomingAcceleration);
            this.expandableGroupBoxHomingProfile.Controls.Add(this.labelHomingDecelerationUserUnits);
            this.expandableGroupBoxHomingProfile.Controls.Add(this.numericUpDownHomingDeceleration);
            this.expandableGroupBoxHomingProfile.Controls.Add(this.labelHomingDeceleration);
            this.expandableGroupBoxHomingProfile.Dock = System.Windows.Forms.DockStyle.Top;
            this.expandableGroupBoxHomingProfile.ExpandedHeight = 122;
            this.expandableGroupBoxHomingProfile.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.expandableGroupBoxHomingProfile.HeaderTooltip = null;
            this.expandableGroupBoxHomingProfile.Location = new System.Drawing.Point(16, 204);
            this.expandableGroupBoxHomingProfile.Name = "expandableGroupBoxHomingProfile";
            this.expandableGroupBoxHomingProfile.Size = new System.Drawing.Size(888, 122);
            this.expandableGroupBoxHomingProfile.TabIndex = 2;
            this.expandableGroupBoxHomingProfile.Text = "Homing Profile";
            this.expandableGroupBoxHomingProfile.Visible = false;
            // 
            // labelHomingJerkUserUnits
            // 
            this.labelHomingJerkUserUnits.AutoSize = true;
            this.labelHomingJerkUserUnits.Location = new System.Drawing.Point(306, 86);
            this.labelHomingJerkUserUnits.Name = "labelHomingJerkUserUnits";
            this.labelHomingJerkUserUnits.Size = new System.Drawing.Size(68, 13);
            this.labelHomingJerkUserUnits.TabIndex = 8;
            this.labelHomingJerkUserUnits.Text = "user units/s³";
            // 
            // numericUpDownHomingJerk
            // 
            this.numericUpDownHomingJerk.Location = new System.Drawing.Point(195, 84);
            this.numericUpDownHomingJerk.Name = "numericUpDownHomingJerk";
            this.numericUpDownHomingJerk.Size = new System.Drawing.Size(105, 21);
            this.numericUpDownHomingJerk.TabIndex = 7;
            this.numericUpDownHomingJerk.ValueChanged += new System.EventHandler(this.numericUpDownHomingJerk_ValueChanged);
            // 
            // labelHomingJerk
            // 
            this.labelHomingJerk.AutoSize = true;
            this.labelHomingJerk.Location = new System.Drawing.Point(35, 86);
            this.labelHomingJerk.Name = "labelHomingJerk";
            this.labelHomingJerk.Size = new System.Drawing.Size(27, 13);
            this.labelHomingJerk.TabIndex = 6;
            this.labelHomingJerk.Text = "Jerk";
            // 
            // labelHomingAccelerationUserUnits
            // 
            this.labelHomingAccelerationUserUnits.AutoSize = true;
            this.labelHomingAccelerationUserUnits.Location = new System.Drawing.Point(306, 34);
            this.labelHomingAccelerationUserUnits.Name = "labelHomingAccelerationUserUnits";
            this.labelHomingAccelerationUserUnits.Size = new System.Drawing.Size(68, 13);
            this.labelHomingAccelerationUserUnits.TabIndex = 2;
            this.labelHomingAccelerationUserUnits.Text = "user units/s²";
            // 
            // numericUpDownHomingAcceleration
            // 
            this.numericUpDownHomingAcceleration.Location = new System.Drawing.Point(195, 32);
            this.numericUpDownHomingAcceleration.Name = "numericUpDownHomingAcceleration";
            this.numericUpDownHomingAcceleration.Size = new System.Drawing.Size(105, 21);
            this.numericUpDownHomingAcceleration.TabIndex = 1;
            this.numericUpDownHomingAcceleration.ValueChanged += new System.EventHandler(this.numericUpDownHomingAcceleration_ValueChanged);
            // 
            // labelHomingAcceleration
            // 
            this.labelHomingAcceleration.AutoSize = true;
            this.labelHomingAcceleration.Location = new System.Drawing.Point(35, 34);
            this.labelHomingAcceleration.Name = "labelHomingAcceleration";
            this.labelHomingAcceleration.Size = new System.Drawing.Size(66, 13);
            this.labelHomingAcceleration.TabIndex = 0;
            this.labelHomingAcceleration.Text = "Acceleration";
            // 
            // labelHomingDecelerationUserUnits
            // 
            this.labelHomingDecelerationUserUnits.AutoSize = true;
            this.labelHomingDecelerationUserUnits.Location = new System.Drawing.Point(306, 60);
            this.labelHomingDecelerationUserUnits.Name = "labelHomingDecelerationUserUnits";
            this.labelHomingDecelerationUserUnits.Size = new System.Drawing.Size(68, 13);
            this.labelHomingDecelerationUserUnits.TabIndex = 5;
            this.labelHomingDecelerationUserUnits.Text = "user units/s²";
            // 
            // numericUpDownHomingDeceleration
            // 
            this.numericUpDownHomingDeceleration.Location = new System.Drawing.Point(195, 58);
            this.numericUpDownHomingDeceleration.Name = "numericUpDownHomingDeceleration";
            this.numericUpDownHomingDeceleration.Size = new System.Drawing.Size(105, 21);
            this.numericUpDownHomingDeceleration.TabIndex = 4;
            this.numericUpDownHomingDeceleration.ValueChanged += new System.EventHandler(this.numericUpDownHomingDeceleration_ValueChanged);
            // 
            // labelHomingDeceleration
            // 
            this.labelHomingDeceleration.AutoSize = true;
            this.labelHomingDeceleration.Location = new System.Drawing.Point(35, 60);
            this.labelHomingDeceleration.Name = "labelHomingDeceleration";
            this.labelHomingDeceleration.Size = new System.Drawing.Size(67, 13);
            this.labelHomingDeceleration.TabIndex = 3;
            this.labelHomingDeceleration.Text = "Deceleration";
            // 
            // errorProviderWarning3
            // 
            this.errorProviderWarning3.ContainerControl = this;
            // 
            // errorProviderWarning4
            // 
            this.errorProviderWarning4.ContainerControl = this;
            // 
            // expandableGroupBoxStopModes
            // 
            this.expandableGroupBoxStopModes.BackColor = System.Drawing.Color.Transparent;
            this.expandableGroupBoxStopModes.Collapsible = true;
            this.expandableGroupBoxStopModes.Controls.Add(this.comboBoxSoftwareLimitStopMode);
            this.expandableGroupBoxStopModes.Controls.Add(this.comboBoxHardwareLimitStopMode);
            this.expandableGroupBoxStopModes.Controls.Add(this.comboBoxErrorStopMode);
            this.expandableGroupBoxStopModes.Controls.Add(this.labelSoftwareLimitStopMode);
            this.expandableGroupBoxStopModes.Controls.Add(this.labelErrorStopMode);
            this.expandableGroupBoxStopModes.Controls.Add(this.labelHardwareLimitStopMode);
            this.expandableGroupBoxStopModes.Dock = System.Windows.Forms.DockStyle.Top;
            this.expandableGroupBoxStopModes.ExpandedHeight = 121;
            this.expandableGroupBoxStopModes.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.expandableGroupBoxStopModes.HeaderTooltip = null;
            this.expandableGroupBoxStopModes.Location = new System.Drawing.Point(16, 417);
            this.expandableGroupBoxStopModes.Name = "expandableGroupBoxStopModes";
            this.expandableGroupBoxStopModes.Size = new System.Drawing.Size(888, 121);
            this.expandableGroupBoxStopModes.TabIndex = 4;
            this.expandableGroupBoxStopModes.Text = "Stop Modes";
            // 
            // comboBoxSoftwareLimitStopMode
            // 
            this.comboBoxSoftwareLimitStopMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSoftwareLimitStopMode.FormattingEnabled = true;
            this.comboBoxSoftwareLimitStopMode.Items.AddRange(new object[] {
            "Use Stop Profile",
            "No Profile"});
            this.comboBoxSoftwareLimitStopMode.Location = new System.Drawing.Point(195, 84);
            this.comboBoxSoftwareLimitStopMode.Name = "comboBoxSoftwareLimitStopMode";
            this.comboBoxSoftwareLimitStopMode.Size = new System.Drawing.Size(121, 21);
            this.comboBoxSoftwareLimitStopMode.TabIndex = 5;
            this.comboBoxSoftwareLimitStopMode.TextChanged += new System.EventHandler(this.comboBoxSoftwareLimitStopMode_TextChanged);
            this.comboBoxSoftwareLimitStopMode.KeyUp += new System.Windows.Forms.KeyEventHandler(this.comboBoxSoftwareLimitStopMode_TextChanged);            
            // 
            // comboBoxHardwareLimitStopMode
            // 
            this.comboBoxHardwareLimitStopMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxHardwareLimitStopMode.FormattingEnabled = true;
            this.comboBoxHardwareLimitStopMode.Items.AddRange(new object[] {
            "Use Stop Profile",
            "No Profile"});
            this.comboBoxHardwareLimitStopMode.Location = new System.Drawing.Point(195, 58);
            this.comboBoxHardwareLimitStopMode.Name = "comboBoxHardwareLimitStopMode";
            this.comboBoxHardwareLimitStopMode.Size = new System.Drawing.Size(121, 21);
            this.comboBoxHardwareLimitStopMode.TabIndex = 3;
            this.comboBoxHardwareLimitStopMode.TextChanged += new System.EventHandler(this.comboBoxHardwareLimitStopMode_TextChanged);
            this.comboBoxHardwareLimitStopMode.KeyUp += new System.Windows.Forms.KeyEventHandler(this.comboBoxHardwareLimitStopMode_TextChanged);
            // 
            // comboBoxErrorStopMode
            // 
            this.comboBoxErrorStopMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxErrorStopMode.FormattingEnabled = true;
            this.comboBoxErrorStopMode.Items.AddRange(new object[] {
            "Use Stop Profile",
            "No Profile"});
            this.comboBoxErrorStopMode.Location = new System.Drawing.Point(195, 32);
            this.comboBoxErrorStopMode.Name = "comboBoxErrorStopMode";
            this.comboBoxErrorStopMode.Size = new System.Drawing.Size(121, 21);
            this.comboBoxErrorStopMode.TabIndex = 1;
            this.comboBoxErrorStopMode.TextChanged += new System.EventHandler(this.comboBoxErrorStopMode_TextChanged);
            this.comboBoxErrorStopMode.KeyUp += new System.Windows.Forms.KeyEventHandler(this.comboBoxErrorStopMode_TextChanged);
            // 
            // labelSoftwareLimitStopMode
            // 
            this.labelSoftwareLimitStopMode.AutoSize = true;
            this.labelSoftwareLimitStopMode.Location = new System.Drawing.Point(35, 86);
            this.labelSoftwareLimitStopMode.Name = "labelSoftwareLimitStopMode";
            this.labelSoftwareLimitStopMode.Size = new System.Drawing.Size(129, 13);
            this.labelSoftwareLimitStopMode.TabIndex = 4;
            this.labelSoftwareLimitStopMode.Text = "Software Limit Stop Mode";
            // 
            // labelErrorStopMode
            // 
            this.labelErrorStopMode.AutoSize = true;
            this.labelErrorStopMode.Location = new System.Drawing.Point(35, 34);
            this.labelErrorStopMode.Name = "labelErrorStopMode";
            this.labelErrorStopMode.Size = new System.Drawing.Size(85, 13);
            this.labelErrorStopMode.TabIndex = 0;
            this.labelErrorStopMode.Text = "Error Stop Mode";
            // 
            // labelHardwareLimitStopMode
            // 
            this.labelHardwareLimitStopMode.AutoSize = true;
            this.labelHardwareLimitStopMode.Location = new System.Drawing.Point(35, 60);
            this.labelHardwareLimitStopMode.Name = "labelHardwareLimitStopMode";
            this.labelHardwareLimitStopMode.Size = new System.Drawing.Size(132, 13);
            this.labelHardwareLimitStopMode.TabIndex = 2;
            this.labelHardwareLimitStopMode.Text = "Hardware Limit Stop Mode";
            // 
            // horizontalScrollPanel
            // 
            this.horizontalScrollPanel.Location = new System.Drawing.Point(0, 0);
            this.horizontalScrollPanel.Name = "horizontalScrollPanel";
            this.horizontalScrollPanel.Size = new System.Drawing.Size(900, 10);
            this.horizontalScrollPanel.TabIndex = 0;
            // 
            // AxisLimitsErrorStopPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.horizontalScrollPanel);
            this.Controls.Add(this.expandableGroupBoxPositionLag);
            this.Controls.Add(this.expandableGroupBoxSoftwareLimits);
            this.Controls.Add(this.expandableGroupBoxStopModes);
            this.Controls.Add(this.expandableGroupBoxStopProfile);
            this.Controls.Add(this.expandableGroupBoxHomingProfile);
            this.Controls.Add(this.expandableGroupBoxApplicationLimits);
            this.DoubleBuffered = true;
            this.Name = "AxisLimitsErrorStopPage";
            this.Padding = new System.Windows.Forms.Padding(16);
            this.Size = new System.Drawing.Size(920, 813);
            this.expandableGroupBoxApplicationLimits.ResumeLayout(false);
            this.expandableGroupBoxApplicationLimits.PerformLayout();
            this.trapezoidPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaximumApplicationAcceleration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaximumApplicationJerk)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaximumApplicationDeceleration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaximumApplicationVelocity)).EndInit();
            this.expandableGroupBoxSoftwareLimits.ResumeLayout(false);
            this.expandableGroupBoxSoftwareLimits.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPositiveLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNegativeLimits)).EndInit();
            this.expandableGroupBoxStopProfile.ResumeLayout(false);
            this.expandableGroupBoxStopProfile.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProfiledStopJerk)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProfiledStopDeceleration)).EndInit();
            this.expandableGroupBoxPositionLag.ResumeLayout(false);
            this.expandableGroupBoxPositionLag.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaximumPositionLag)).EndInit();
            this.expandableGroupBoxHomingProfile.ResumeLayout(false);
            this.expandableGroupBoxHomingProfile.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHomingJerk)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHomingAcceleration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHomingDeceleration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderWarning3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderWarning4)).EndInit();
            this.expandableGroupBoxStopModes.ResumeLayout(false);
            this.expandableGroupBoxStopModes.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label labelMaximumApplicationAccelerationUserUnits;
        private Elrevia.Common.CustomControls.NumericUpDownEx numericUpDownMaximumApplicationAcceleration;
        private System.Windows.Forms.Label labelMaximumApplicationAcceleration;
        private System.Windows.Forms.Label labelMaximumApplicationJerkUserUnits;
        private Elrevia.Common.CustomControls.NumericUpDownEx numericUpDownMaximumApplicationJerk;
        private System.Windows.Forms.Label labelMaximumApplicationJerk;
        private System.Windows.Forms.Label labelMaximumApplicationDecelerationUserUnits;
        private Elrevia.Common.CustomControls.NumericUpDownEx numericUpDownMaximumApplicationDeceleration;
        private System.Windows.Forms.Label labelMaximumApplicationDeceleration;
        private System.Windows.Forms.Label labelMaximumApplicationVelocityUserUnits;
        private Elrevia.Common.CustomControls.NumericUpDownEx numericUpDownMaximumApplicationVelocity;
        private System.Windows.Forms.Label labelMaximumApplicationVelocity;

        private System.Windows.Forms.CheckBox checkBoxEnableNegativeSoftwareLimits;
        private System.Windows.Forms.Label labelPositiveLimitUserUnits;
        private Elrevia.Common.CustomControls.NumericUpDownEx numericUpDownPositiveLimit;
        private System.Windows.Forms.Label labelPositiveLimit;
        private System.Windows.Forms.Label labelNegativeLimitsUserUnits;
        private Elrevia.Common.CustomControls.NumericUpDownEx numericUpDownNegativeLimits;
        private System.Windows.Forms.Label labelNegativeLimits;

        private System.Windows.Forms.Label labelProfiledStopDeceleration;
        private System.Windows.Forms.Label labelProfiledStopDecelerationUserUnits;
        private Elrevia.Common.CustomControls.NumericUpDownEx numericUpDownProfiledStopDeceleration;

        private System.Windows.Forms.CheckBox checkBoxEnablePositionLagMonitoring;
        private System.Windows.Forms.Label labelMaximumPositionLagUserUnits;
        private Elrevia.Common.CustomControls.NumericUpDownEx numericUpDownMaximumPositionLag;
        private System.Windows.Forms.Label labelMaximumPositionLag;

        private System.Windows.Forms.Label labelHomingAccelerationUserUnits;
        private Elrevia.Common.CustomControls.NumericUpDownEx numericUpDownHomingAcceleration;
        private System.Windows.Forms.Label labelHomingAcceleration;
        private System.Windows.Forms.Label labelHomingDecelerationUserUnits;
        private Elrevia.Common.CustomControls.NumericUpDownEx numericUpDownHomingDeceleration;
        private System.Windows.Forms.Label labelHomingDeceleration;

        private _3S.ElreVia.Controls.Controls.ExpandableGroupBox expandableGroupBoxApplicationLimits;
        private _3S.ElreVia.Controls.Controls.ExpandableGroupBox expandableGroupBoxSoftwareLimits;
        private _3S.ElreVia.Controls.Controls.ExpandableGroupBox expandableGroupBoxStopProfile;
        private _3S.ElreVia.Controls.Controls.ExpandableGroupBox expandableGroupBoxPositionLag;
        private _3S.ElreVia.Controls.Controls.ExpandableGroupBox expandableGroupBoxHomingProfile;
        private System.Windows.Forms.CheckBox checkBoxEnablePositiveSoftwareLimits;
        private System.Windows.Forms.Label labelProfiledStopJerkUserUnits;
        private Elrevia.Common.CustomControls.NumericUpDownEx numericUpDownProfiledStopJerk;
        private System.Windows.Forms.Label labelProfiledStopJerk;
        private System.Windows.Forms.Label labelHomingJerkUserUnits;
        private Elrevia.Common.CustomControls.NumericUpDownEx numericUpDownHomingJerk;
        private System.Windows.Forms.Label labelHomingJerk;
        private System.Windows.Forms.ErrorProvider errorProviderWarning3;
        private System.Windows.Forms.ErrorProvider errorProviderWarning4;
        private _3S.ElreVia.Controls.Controls.ExpandableGroupBox expandableGroupBoxStopModes;
        private System.Windows.Forms.Label labelSoftwareLimitStopMode;
        private System.Windows.Forms.Label labelErrorStopMode;
        private System.Windows.Forms.Label labelHardwareLimitStopMode;
        private System.Windows.Forms.ComboBox comboBoxSoftwareLimitStopMode;
        private System.Windows.Forms.ComboBox comboBoxHardwareLimitStopMode;
        private System.Windows.Forms.ComboBox comboBoxErrorStopMode;
        private ElreVia.DralaTia.WinForms.TooltipEx toolTip;
        private System.Windows.Forms.Panel trapezoidPanel;
        private System.Windows.Forms.Integration.ElementHost trapezoidElementHost;
        private ElreVia.DralaTia.Wpf.TrapezoidDiagram trapezoidDiagram;
        private System.Windows.Forms.Panel horizontalScrollPanel;
    }
}
