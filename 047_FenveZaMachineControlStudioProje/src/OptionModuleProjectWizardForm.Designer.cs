using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenveZa.MachineControlStudio.ProjectWizards.Controls;
using FenveZa.MachineControlStudio.ProjectWizards.Properties;

namespace FenveZa.MachineControlStudio.ProjectWizards
{
	partial class OptionModuleProjectWizardForm
	{
		private IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this._cancelButton = new Button();
			this._okButton = new Button();
			this.projectWizardTabCtrl = new TabControl();
			this.mainTab = new TabPage();
			this.IpAddressField = new GenericIpAddress();
			this.ipAddressLabel = new Label();
			this.groupBoxPlcOpen = new GroupBox();
			this.numericUpDownRemoteAxis = new NumericUpDown();
			this.labelRemoteAxis = new Label();
			this.pictureBoxRemoteAxis = new PictureBox();
			this.pictureBoxVirtualAxis = new PictureBox();
			this.pictureBoxEncoderAxis = new PictureBox();
			this.pictureBoxDriveAxis = new PictureBox();
			this.numericUpDownVirtualAxis = new NumericUpDown();
			this.labelVirtualAxis = new Label();
			this.numericUpDownEncoderAxis = new NumericUpDown();
			this.labelEncoderAxis = new Label();
			this.numericUpDownDriveAxis = new NumericUpDown();
			this.labelDriveAxis = new Label();
			this.labelPlcOpen = new Label();
			this._driveTypeComboBox = new ComboBox();
			this._slotNumberCombo = new ComboBox();
			this.label6 = new Label();
			this.pictureBoxModule = new PictureBox();
			this.groupBoxTasks = new GroupBox();
			this.labelTimeTaskDesc = new Label();
			this.flowLayoutPanelClockIntervalEditors = new FlowLayoutPanel();
			this._tasksCheckedListBox = new CheckedListBox();
			this.label2 = new Label();
			this._languageComboBox = new ComboBox();
			this.label5 = new Label();
			this.labelDeviceSelection = new Label();
			this.lblHelpText1 = new Label();
			this.couplerTab = new TabPage();
			this.projectWizardTabCtrl.SuspendLayout();
			this.mainTab.SuspendLayout();
			this.groupBoxPlcOpen.SuspendLayout();
			((ISupportInitialize)(this.numericUpDownRemoteAxis)).BeginInit();
			((ISupportInitialize)(this.pictureBoxRemoteAxis)).BeginInit();
			((ISupportInitialize)(this.pictureBoxVirtualAxis)).BeginInit();
			((ISupportInitialize)(this.pictureBoxEncoderAxis)).BeginInit();
			((ISupportInitialize)(this.pictureBoxDriveAxis)).BeginInit();
			((ISupportInitialize)(this.numericUpDownVirtualAxis)).BeginInit();
			((ISupportInitialize)(this.numericUpDownEncoderAxis)).BeginInit();
			((ISupportInitialize)(this.numericUpDownDriveAxis)).BeginInit();
			((ISupportInitialize)(this.pictureBoxModule)).BeginInit();
			this.groupBoxTasks.SuspendLayout();
			this.SuspendLayout();
			// 
			// _cancelButton
			// 
			this._cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this._cancelButton.DialogResult = DialogResult.Cancel;
			this._cancelButton.Location = new Point(523, 525);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new Size(75, 23);
			this._cancelButton.TabIndex = 14;
			this._cancelButton.Text = "Cancel";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _okButton
			// 
			this._okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this._okButton.DialogResult = DialogResult.OK;
			this._okButton.Location = new Point(442, 525);
			this._okButton.Name = "_okButton";
			this._okButton.Size = new Size(75, 23);
			this._okButton.TabIndex = 13;
			this._okButton.Text = "OK";
			this._okButton.UseVisualStyleBackColor = true;
			// 
			// projectWizardTabCtrl
			// 
			this.projectWizardTabCtrl.Controls.Add(this.mainTab);
			this.projectWizardTabCtrl.Controls.Add(this.couplerTab);
			this.projectWizardTabCtrl.Location = new Point(12, 12);
			this.projectWizardTabCtrl.Name = "projectWizardTabCtrl";
			this.projectWizardTabCtrl.SelectedIndex = 0;
			this.projectWizardTabCtrl.Size = new Size(584, 501);
			this.projectWizardTabCtrl.TabIndex = 15;
			// 
			// mainTab
			// 
			this.mainTab.BackColor = SystemColors.Window;
			this.mainTab.Controls.Add(this.IpAddressField);
			this.mainTab.Controls.Add(this.ipAddressLabel);
			this.mainTab.Controls.Add(this.groupBoxPlcOpen);
			this.mainTab.Controls.Add(this._driveTypeComboBox);
			this.mainTab.Controls.Add(this._slotNumberCombo);
			this.mainTab.Controls.Add(this.label6);
			this.mainTab.Controls.Add(this.pictureBoxModule);
			this.mainTab.Controls.Add(this.groupBoxTasks);
			this.mainTab.Controls.Add(this.labelDeviceSelection);
			this.mainTab.Controls.Add(this.lblHelpText1);
			this.mainTab.Location = new Point(4, 22);
			this.mainTab.Name = "mainTab";
			this.mainTab.Padding = new Padding(3);
			this.mainTab.Size = new Size(576, 475);
			this.mainTab.TabIndex = 0;
			this.mainTab.Text = "Configure Devices";
			// 
			// IpAddressField
			// 
			this.IpAddressField.DeviceDescription = null;
			this.IpAddressField.GenericIpAddressWidth = 147;
			this.IpAddressField.IsElevator = null;
			this.IpAddressField.Location = new Point(417, 87);
			this.IpAddressField.Name = "IpAddressField";
			this.IpAddressField.Size = new Size(147, 21);
			this.IpAddressField.TabIndex = 40;
			// 
			// ipAddressLabel
			// 
			this.ipAddressLabel.AutoSize = true;
			this.ipAddressLabel.Location = new Point(414, 60);
			this.ipAddressLabel.Name = "ipAddressLabel";
			this.ipAddressLabel.Size = new Size(106, 13);
			this.ipAddressLabel.TabIndex = 31;
			this.ipAddressLabel.Text = "IP address (optional):";
			// 
			// groupBoxPlcOpen
			// 
			this.groupBoxPlcOpen.Controls.Add(this.numericUpDownRemoteAxis);
			this.groupBoxPlcOpen.Controls.Add(this.labelRemoteAxis);
			this.groupBoxPlcOpen.Controls.Add(this.pictureBoxRemoteAxis);
			this.groupBoxPlcOpen.Controls.Add(this.pictureBoxVirtualAxis);
			this.groupBoxPlcOpen.Controls.Add(this.pictureBoxEncoderAxis);
			this.groupBoxPlcOpen.Controls.Add(this.pictureBoxDriveAxis);
			this.groupBoxPlcOpen.Controls.Add(this.numericUpDownVirtualAxis);
			this.groupBoxPlcOpen.Controls.Add(this.labelVirtualAxis);
			this.groupBoxPlcOpen.Controls.Add(this.numericUpDownEncoderAxis);
			this.groupBoxPlcOpen.Controls.Add(this.labelEncoderAxis);
			this.groupBoxPlcOpen.Controls.Add(this.numericUpDownDriveAxis);
			this.groupBoxPlcOpen.Controls.Add(this.labelDriveAxis);
			this.groupBoxPlcOpen.Controls.Add(this.labelPlcOpen);
			this.groupBoxPlcOpen.Location = new Point(14, 384);
			this.groupBoxPlcOpen.Name = "groupBoxPlcOpen";
			this.groupBoxPlcOpen.Size = new Size(550, 81);
			this.groupBoxPlcOpen.TabIndex = 39;
			this.groupBoxPlcOpen.TabStop = false;
			this.groupBoxPlcOpen.Text = "PLCopen";
			// 
			// numericUpDownRemoteAxis
			// 
			this.numericUpDownRemoteAxis.Location = new Point(502, 48);
			this.numericUpDownRemoteAxis.Maximum = new decimal(new int[] { 8, 0, 0, 0 });
			this.numericUpDownRemoteAxis.Name = "numericUpDownRemoteAxis";
			this.numericUpDownRemoteAxis.Size = new Size(40, 20);
			this.numericUpDownRemoteAxis.TabIndex = 15;
			this.numericUpDownRemoteAxis.Visible = false;
			this.numericUpDownRemoteAxis.ValueChanged += new System.EventHandler(this.NumericUpDownRemoteAxis_ValueChanged);
			// 
			// labelRemoteAxis
			// 
			this.labelRemoteAxis.AutoSize = true;
			this.labelRemoteAxis.Location = new Point(430, 50);
			this.labelRemoteAxis.Name = "labelRemoteAxis";
			this.labelRemoteAxis.Size = new Size(66, 13);
			this.labelRemoteAxis.TabIndex = 14;
			this.labelRemoteAxis.Text = "Remote Axis";
			this.labelRemoteAxis.Visible = false;
			// 
			// pictureBoxRemoteAxis
			// 
			this.pictureBoxRemoteAxis.Image = Resources.RemoteAxis;
			this.pictureBoxRemoteAxis.Location = new Point(408, 48);
			this.pictureBoxRemoteAxis.Name = "pictureBoxRemoteAxis";
			this.pictureBoxRemoteAxis.Size = new Size(16, 16);
			this.pictureBoxRemoteAxis.TabIndex = 13;
			this.pictureBoxRemoteAxis.TabStop = false;
			this.pictureBoxRemoteAxis.Visible = false;
			// 
			// pictureBoxVirtualAxis
			// 
			this.pictureBoxVirtualAxis.Image = Resources.VirtualAxis;
			this.pictureBoxVirtualAxis.Location = new Point(274, 48);
			this.pictureBoxVirtualAxis.Name = "pictureBoxVirtualAxis";
			this.pictureBoxVirtualAxis.Size = new Size(16, 16);
			this.pictureBoxVirtualAxis.TabIndex = 12;
			this.pictureBoxVirtualAxis.TabStop = false;
			// 
			// pictureBoxEncoderAxis
			// 
			this.pictureBoxEncoderAxis.Image = Resources.EncoderAxis;
			this.pictureBoxEncoderAxis.Location = new Point(131, 48);
			this.pictureBoxEncoderAxis.Name = "pictureBoxEncoderAxis";
			this.pictureBoxEncoderAxis.Size = new Size(16, 16);
			this.pictureBoxEncoderAxis.TabIndex = 11;
			this.pictureBoxEncoderAxis.TabStop = false;
			// 
			// pictureBoxDriveAxis
			// 
			this.pictureBoxDriveAxis.Image = Resources.DriveAxis;
			this.pictureBoxDriveAxis.Location = new Point(12, 48);
			this.pictureBoxDriveAxis.Name = "pictureBoxDriveAxis";
			this.pictureBoxDriveAxis.Size = new Size(16, 16);
			this.pictureBoxDriveAxis.TabIndex = 10;
			this.pictureBoxDriveAxis.TabStop = false;
			// 
			// numericUpDownVirtualAxis
			// 
			this.numericUpDownVirtualAxis.Location = new Point(360, 48);
			this.numericUpDownVirtualAxis.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
			this.numericUpDownVirtualAxis.Name = "numericUpDownVirtualAxis";
			this.numericUpDownVirtualAxis.Size = new Size(40, 20);
			this.numericUpDownVirtualAxis.TabIndex = 9;
			this.numericUpDownVirtualAxis.ValueChanged += new System.EventHandler(this.NumericUpDownVirtualAxis_ValueChanged);
			// 
			// labelVirtualAxis
			// 
			this.labelVirtualAxis.AutoSize = true;
			this.labelVirtualAxis.Location = new Point(296, 50);
			this.labelVirtualAxis.Name = "labelVirtualAxis";
			this.labelVirtualAxis.Size = new Size(58, 13);
			this.labelVirtualAxis.TabIndex = 8;
			this.labelVirtualAxis.Text = "Virtual Axis";
			// 
			// numericUpDownEncoderAxis
			// 
			this.numericUpDownEncoderAxis.Location = new Point(228, 48);
			this.numericUpDownEncoderAxis.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
			this.numericUpDownEncoderAxis.Name = "numericUpDownEncoderAxis";
			this.numericUpDownEncoderAxis.Size = new Size(40, 20);
			this.numericUpDownEncoderAxis.TabIndex = 7;
			this.numericUpDownEncoderAxis.ValueChanged += new System.EventHandler(this.NumericUpDownEncoderAxis_ValueChanged);
			// 
			// labelEncoderAxis
			// 
			this.labelEncoderAxis.AutoSize = true;
			this.labelEncoderAxis.Location = new Point(153, 50);
			this.labelEncoderAxis.Name = "labelEncoderAxis";
			this.labelEncoderAxis.Size = new Size(69, 13);
			this.labelEncoderAxis.TabIndex = 6;
			this.labelEncoderAxis.Text = "Encoder Axis";
			// 
			// numericUpDownDriveAxis
			// 
			this.numericUpDownDriveAxis.Location = new Point(85, 48);
			this.numericUpDownDriveAxis.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericUpDownDriveAxis.Name = "numericUpDownDriveAxis";
			this.numericUpDownDriveAxis.Size = new Size(40, 20);
			this.numericUpDownDriveAxis.TabIndex = 5;
			this.numericUpDownDriveAxis.ValueChanged += new System.EventHandler(this.NumericUpDownDriveAxis_ValueChanged);
			// 
			// labelDriveAxis
			// 
			this.labelDriveAxis.AutoSize = true;
			this.labelDriveAxis.Location = new Point(30, 50);
			this.labelDriveAxis.Name = "labelDriveAxis";
			this.labelDriveAxis.Size = new Size(54, 13);
			this.labelDriveAxis.TabIndex = 4;
			this.labelDriveAxis.Text = "Drive Axis";
			// 
			// labelPlcOpen
			// 
			this.labelPlcOpen.Location = new Point(15, 16);
			this.labelPlcOpen.Name = "labelPlcOpen";
			this.labelPlcOpen.Size = new Size(523, 19);
			this.labelPlcOpen.TabIndex = 3;
			this.labelPlcOpen.Text = "To automatically add PLCopen Axis Devices to your project specify the quantity required below.";
			this.labelPlcOpen.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// _driveTypeComboBox
			// 
			this._driveTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this._driveTypeComboBox.FormattingEnabled = true;
			this._driveTypeComboBox.Location = new Point(12, 87);
			this._driveTypeComboBox.Name = "_driveTypeComboBox";
			this._driveTypeComboBox.Size = new Size(209, 21);
			this._driveTypeComboBox.TabIndex = 38;
			this._driveTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.OnDeviceTypeComboBoxSelectedIndexChanged);
			// 
			// _slotNumberCombo
			// 
			this._slotNumberCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			this._slotNumberCombo.FormattingEnabled = true;
			this._slotNumberCombo.Location = new Point(235, 87);
			this._slotNumberCombo.Name = "_slotNumberCombo";
			this._slotNumberCombo.Size = new Size(168, 21);
			this._slotNumberCombo.TabIndex = 36;
			// 
			// label6
			// 
			this.label6.Location = new Point(232, 56);
			this.label6.Name = "label6";
			this.label6.Size = new Size(171, 21);
			this.label6.TabIndex = 37;
			this.label6.Text = "Slot the module is fitted:";
			this.label6.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// pictureBoxModule
			// 
			this.pictureBoxModule.Location = new Point(482, 3);
			this.pictureBoxModule.Name = "pictureBoxModule";
			this.pictureBoxModule.Size = new Size(80, 47);
			this.pictureBoxModule.SizeMode = PictureBoxSizeMode.Zoom;
			this.pictureBoxModule.TabIndex = 35;
			this.pictureBoxModule.TabStop = false;
			// 
			// groupBoxTasks
			// 
			this.groupBoxTasks.Controls.Add(this.labelTimeTaskDesc);
			this.groupBoxTasks.Controls.Add(this.flowLayoutPanelClockIntervalEditors);
			this.groupBoxTasks.Controls.Add(this._tasksCheckedListBox);
			this.groupBoxTasks.Controls.Add(this.label2);
			this.groupBoxTasks.Controls.Add(this._languageComboBox);
			this.groupBoxTasks.Controls.Add(this.label5);
			this.groupBoxTasks.Location = new Point(12, 120);
			this.groupBoxTasks.Name = "groupBoxTasks";
			this.groupBoxTasks.Size = new Size(550, 258);
			this.groupBoxTasks.TabIndex = 34;
			this.groupBoxTasks.TabStop = false;
			this.groupBoxTasks.Text = "Tasks";
			// 
			// labelTimeTaskDesc
			// 
			this.labelTimeTaskDesc.Location = new Point(413, 41);
			this.labelTimeTaskDesc.Name = "labelTimeTaskDesc";
			this.labelTimeTaskDesc.Size = new Size(125, 30);
			this.labelTimeTaskDesc.TabIndex = 6;
			this.labelTimeTaskDesc.Text = "Set a cyclic task(s) time interval (e.g. t#200ms):";
			this.labelTimeTaskDesc.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// flowLayoutPanelClockIntervalEditors
			// 
			this.flowLayoutPanelClockIntervalEditors.Location = new Point(413, 74);
			this.flowLayoutPanelClockIntervalEditors.Margin = new Padding(1);
			this.flowLayoutPanelClockIntervalEditors.Name = "flowLayoutPanelClockIntervalEditors";
			this.flowLayoutPanelClockIntervalEditors.Size = new Size(125, 133);
			this.flowLayoutPanelClockIntervalEditors.TabIndex = 5;
			// 
			// _tasksCheckedListBox
			// 
			this._tasksCheckedListBox.BackColor = SystemColors.Window;
			this._tasksCheckedListBox.BorderStyle = BorderStyle.None;
			this._tasksCheckedListBox.CheckOnClick = true;
			this._tasksCheckedListBox.ColumnWidth = 250;
			this._tasksCheckedListBox.FormattingEnabled = true;
			this._tasksCheckedListBox.Location = new Point(18, 49);
			this._tasksCheckedListBox.MultiColumn = true;
			this._tasksCheckedListBox.Name = "_tasksCheckedListBox";
			this._tasksCheckedListBox.Size = new Size(359, 120);
			this._tasksCheckedListBox.TabIndex = 4;
			this._tasksCheckedListBox.ThreeDCheckBoxes = true;
			this._tasksCheckedListBox.ItemCheck += new ItemCheckEventHandler(this.OnTasksCheckedListBoxItemCheck);
			// 
			// label2
			// 
			this.label2.Location = new Point(15, 197);
			this.label2.Name = "label2";
			this.label2.Size = new Size(129, 21);
			this.label2.TabIndex = 3;
			this.label2.Text = "Language for task POUs";
			this.label2.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// _languageComboBox
			// 
			this._languageComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this._languageComboBox.FormattingEnabled = true;
			this._languageComboBox.Location = new Point(18, 222);
			this._languageComboBox.Name = "_languageComboBox";
			this._languageComboBox.Size = new Size(520, 21);
			this._languageComboBox.TabIndex = 3;
			this._languageComboBox.SelectedIndexChanged += new System.EventHandler(this.OnLanguageComboBoxSelectedIndexChanged);
			// 
			// label5
			// 
			this.label5.Location = new Point(15, 16);
			this.label5.Name = "label5";
			this.label5.Size = new Size(523, 19);
			this.label5.TabIndex = 3;
			this.label5.Text = "Selecting a task(s) here will create the task(s) and associated POU object(s) in the new project";
			this.label5.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// labelDeviceSelection
			// 
			this.labelDeviceSelection.Location = new Point(9, 49);
			this.labelDeviceSelection.Name = "labelDeviceSelection";
			this.labelDeviceSelection.Size = new Size(243, 35);
			this.labelDeviceSelection.TabIndex = 33;
			this.labelDeviceSelection.Text = "Type of parent drive the option is fitted in:";
			this.labelDeviceSelection.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblHelpText1
			// 
			this.lblHelpText1.Location = new Point(7, 6);
			this.lblHelpText1.Name = "lblHelpText1";
			this.lblHelpText1.Size = new Size(461, 29);
			this.lblHelpText1.TabIndex = 32;
			this.lblHelpText1.Text = "You are about to create a new project to allow creation of a user program that will execute on an MCi applications module.";
			// 
			// couplerTab
			// 
			this.couplerTab.Location = new Point(4, 22);
			this.couplerTab.Name = "couplerTab";
			this.couplerTab.Size = new Size(576, 475);
			this.couplerTab.TabIndex = 1;
			this.couplerTab.Text = "Configure Coupler";
			this.couplerTab.UseVisualStyleBackColor = true;
			// 
			// OptionModuleProjectWizardForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(610, 560);
			this.Controls.Add(this.projectWizardTabCtrl);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.DoubleBuffered = true;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OptionModuleProjectWizardForm";
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "MCi210 Option Module";
			this.FormClosing += new FormClosingEventHandler(this.OnApplicationModuleNewProjectFormClosing);
			this.Load += new System.EventHandler(this.OnApplicationModuleNewProjectFormLoad);
			this.projectWizardTabCtrl.ResumeLayout(false);
			this.mainTab.ResumeLayout(false);
			this.mainTab.PerformLayout();
			this.groupBoxPlcOpen.ResumeLayout(false);
			this.groupBoxPlcOpen.PerformLayout();
			((ISupportInitialize)(this.numericUpDownRemoteAxis)).EndInit();
			((ISupportInitialize)(this.pictureBoxRemoteAxis)).EndInit();
			((ISupportInitialize)(this.pictureBoxVirtualAxis)).EndInit();
			((ISupportInitialize)(this.pictureBoxEncoderAxis)).EndInit();
			((ISupportInitialize)(this.pictureBoxDriveAxis)).EndInit();
			((ISupportInitialize)(this.numericUpDownVirtualAxis)).EndInit();
			((ISupportInitialize)(this.numericUpDownEncoderAxis)).EndInit();
			((ISupportInitialize)(this.numericUpDownDriveAxis)).EndInit();
			((ISupportInitialize)(this.pictureBoxModule)).EndInit();
			this.groupBoxTasks.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private Button _cancelButton;
		private Button _okButton;
		private TabControl projectWizardTabCtrl;
		private TabPage mainTab;
		private GroupBox groupBoxPlcOpen;
		private PictureBox pictureBoxVirtualAxis;
		private PictureBox pictureBoxEncoderAxis;
		private PictureBox pictureBoxDriveAxis;
		private NumericUpDown numericUpDownVirtualAxis;
		private Label labelVirtualAxis;
		private NumericUpDown numericUpDownEncoderAxis;
		private Label labelEncoderAxis;
		private NumericUpDown numericUpDownDriveAxis;
		private Label labelDriveAxis;
		private Label labelPlcOpen;
		private ComboBox _driveTypeComboBox;
		private ComboBox _slotNumberCombo;
		private Label label6;
		private PictureBox pictureBoxModule;
		private GroupBox groupBoxTasks;
		private Label labelTimeTaskDesc;
		private FlowLayoutPanel flowLayoutPanelClockIntervalEditors;
		private CheckedListBox _tasksCheckedListBox;
		private Label label2;
		private ComboBox _languageComboBox;
		private Label label5;
		private Label labelDeviceSelection;
		private Label lblHelpText1;
		private TabPage couplerTab;
		private GenericIpAddress IpAddressField;
		private Label ipAddressLabel;
		private PictureBox pictureBoxRemoteAxis;
		private NumericUpDown numericUpDownRemoteAxis;
		private Label labelRemoteAxis;
	}
}
