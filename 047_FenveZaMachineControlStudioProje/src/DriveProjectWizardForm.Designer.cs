using System.ComponentModel;
using System.Windows.Forms;
using FenveZa.ElreVia.DralaTia.WinForms;
using FenveZa.MachineControlStudio.ProjectWizards.Controls;

namespace FenveZa.MachineControlStudio.ProjectWizards
{
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("ComponentAccess.CodingGuideline", "CG0012:DoNotMakeUndocumentedUsesOfElreViaInternalPublicApi", Justification = "For DriveProjectWizardForm.Designer.cs")]
    partial class DriveProjectWizardForm
    {
        private IContainer components;
        private Button _okButton;
        private Button _cancelButton;
        private ErrorProvider errorProvider1;
        private TabControl projectWizardTabCtrl;
        private TabPage couplerTab;
        private TabPage mainTab;
        private Label label1;
        private Label lblDriveType;
        private Label label4;
        private GroupBox groupBox1;
        private Label labelTimeTaskDesc;
        private FlowLayoutPanel flowLayoutPanelClockIntervalEditors;
        private CheckedListBox _tasksCheckedListBox;
        private Label label2;
        private ComboBox _languageComboBox;
        private Label label5;
        private Label label3;
        private TextBox _deviceNameTextBox;
        private Label addressLabel;
        private TabPage _FFMCiTab;
        public GenericIpAddress AddressField;

        /// <summary>Clean up any resources being used.</summary>
        ///<param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private void InitializeComponent()
            {
                components = new Container();
            _okButton = new System.Windows.Forms.Button();
            _cancelButton = new System.Windows.Forms.Button();
            errorProvider1 = new System.Windows.Forms.ErrorProvider(components);
            mainTab = new TabPage();
            AddressField = new GenericIpAddress();
            addressLabel = new Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblDriveType = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            labelTimeTaskDesc = new System.Windows.Forms.Label();
            flowLayoutPanelClockIntervalEditors = new FlowLayoutPanel();
            _tasksCheckedListBox = new System.Windows.Forms.CheckedListBox();
            label2 = new System.Windows.Forms.Label();
            _languageComboBox = new System.Windows.Forms.ComboBox();
            label5 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            _deviceNameTextBox = new System.Windows.Forms.TextBox();
            projectWizardTabCtrl = new TabControl();
            couplerTab = new TabPage();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            mainTab.SuspendLayout();
            this.groupBox1.SuspendLayout();
            projectWizardTabCtrl.SuspendLayout();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            _okButton.DialogResult = DialogResult.OK;
            _okButton.Location = new System.Drawing.Point(433, 517);
            _okButton.Name = "_okButton";
            _okButton.Size = new System.Drawing.Size(75, 23);
            _okButton.TabIndex = 4;
            _okButton.Text = "OK";
            _okButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            _cancelButton.DialogResult = DialogResult.Cancel;
            _cancelButton.Location = new System.Drawing.Point(514, 517);
            _cancelButton.Name = "_cancelButton";
            _cancelButton.Size = new System.Drawing.Size(75, 23);
            _cancelButton.TabIndex = 5;
            _cancelButton.Text = "Cancel";
            _cancelButton.UseVisualStyleBackColor = true;
            // 
            // errorProvider1
            // 
            errorProvider1.ContainerControl = this;
            // 
            // mainTab
            // 
            mainTab.BackColor = System.Drawing.SystemColors.Window;
            mainTab.Controls.Add(AddressField);
            mainTab.Controls.Add(addressLabel);
            mainTab.Controls.Add(this.label1);
            mainTab.Controls.Add(this.lblDriveType);
            mainTab.Controls.Add(this.label4);
            mainTab.Controls.Add(this.groupBox1);
            mainTab.Controls.Add(this.label3);
            mainTab.Controls.Add(this._deviceNameTextBox);
            mainTab.Location = new System.Drawing.Point(4, 22);
            mainTab.Name = "mainTab";
            mainTab.Padding = new System.Windows.Forms.Padding(3);
            mainTab.Size = new System.Drawing.Size(569, 475);
            mainTab.TabIndex = 0;
            mainTab.Text = "Configure Device";
            // 
            // AddressField
            // 
            AddressField.DeviceDescription = null;
            AddressField.GenericIpAddressWidth = 200;
            AddressField.Location = new System.Drawing.Point(362, 70);
            AddressField.Name = "AddressField";
            AddressField.Size = new System.Drawing.Size(200, 21);
            AddressField.TabIndex = 31;
            // 
            // addressLabel
            // 
            addressLabel.AutoSize = true;
            addressLabel.Location = new System.Drawing.Point(362, 50);
            addressLabel.Name = "addressLabel";
            addressLabel.Size = new System.Drawing.Size(94, 13);
            addressLabel.TabIndex = 30;
            addressLabel.Text = "Address (optional):";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(559, 43);
            this.label1.TabIndex = 0;
            this.label1.Text = "You are about to create a new project to allow creation of a user program that wi" +
    "ll execute on your drive.  Use the options below to select the initial state of" +
    " this project.";
            // 
            // lblDriveType
            // 
            this.lblDriveType.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblDriveType.Location = new System.Drawing.Point(6, 116);
            this.lblDriveType.Name = "lblDriveType";
            this.lblDriveType.Size = new System.Drawing.Size(297, 21);
            this.lblDriveType.TabIndex = 22;
            this.lblDriveType.Text = "Unknown Type";
            this.lblDriveType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(3, 46);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(431, 21);
            this.label4.TabIndex = 3;
            this.label4.Text = "Drive device name in project";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelTimeTaskDesc);
            this.groupBox1.Controls.Add(this.flowLayoutPanelClockIntervalEditors);
            this.groupBox1.Controls.Add(this._tasksCheckedListBox);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this._languageComboBox);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Location = new System.Drawing.Point(6, 151);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(556, 159);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Tasks";
            // 
            // labelTimeTaskDesc
            // 
            this.labelTimeTaskDesc.Location = new System.Drawing.Point(397, 16);
            this.labelTimeTaskDesc.Name = "labelTimeTaskDesc";
            this.labelTimeTaskDesc.Size = new System.Drawing.Size(150, 30);
            this.labelTimeTaskDesc.TabIndex = 8;
            this.labelTimeTaskDesc.Text = "Set the clock task time interval (e.g. t#256ms):";
            this.labelTimeTaskDesc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // flowLayoutPanelClockIntervalEditors
            // 
            flowLayoutPanelClockIntervalEditors.Location = new System.Drawing.Point(397, 49);
            this.flowLayoutPanelClockIntervalEditors.Margin = new Padding(1);
            flowLayoutPanelClockIntervalEditors.Name = "flowLayoutPanelClockIntervalEditors";
            flowLayoutPanelClockIntervalEditors.Size = new System.Drawing.Size(150, 62);
            flowLayoutPanelClockIntervalEditors.TabIndex = 7;
            // 
            // _tasksCheckedListBox
            // 
            this._tasksCheckedListBox.BackColor = System.Drawing.SystemColors.Window;
            this._tasksCheckedListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._tasksCheckedListBox.CheckOnClick = true;
            this._tasksCheckedListBox.ColumnWidth = 250;
            this._tasksCheckedListBox.FormattingEnabled = true;
            this._tasksCheckedListBox.Location = new System.Drawing.Point(9, 49);
            this._tasksCheckedListBox.MultiColumn = true;
            this._tasksCheckedListBox.Name = "_tasksCheckedListBox";
            this._tasksCheckedListBox.Size = new System.Drawing.Size(340, 45);
            this._tasksCheckedListBox.TabIndex = 4;
            this._tasksCheckedListBox.ThreeDCheckBoxes = true;
            this._tasksCheckedListBox.ItemCheck += new ItemCheckEventHandler(OnTasksCheckedListBoxItemCheck);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 103);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(129, 21);
            this.label2.TabIndex = 3;
            this.label2.Text = "Language for task POUs";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _languageComboBox
            // 
            this._languageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._languageComboBox.FormattingEnabled = true;
            this._languageComboBox.Location = new System.Drawing.Point(6, 128);
            this._languageComboBox.Name = "_languageComboBox";
            this._languageComboBox.Size = new System.Drawing.Size(541, 21);
            this._languageComboBox.TabIndex = 3;
            this._languageComboBox.SelectedIndexChanged += new System.EventHandler(this.OnLanguageComboBoxSelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(6, 16);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(343, 30);
            this.label5.TabIndex = 3;
            this.label5.Text = "Selecting a task(s) here will create the task(s) and associated POU object(s) in" +
    " the new project";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 94);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(553, 21);
            this.label3.TabIndex = 3;
            this.label3.Text = "Type of drive to be programmed";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _deviceNameTextBox
            // 
            this._deviceNameTextBox.Location = new System.Drawing.Point(6, 71);
            this._deviceNameTextBox.MaxLength = 128;
            this._deviceNameTextBox.Name = "_deviceNameTextBox";
            this._deviceNameTextBox.Size = new System.Drawing.Size(297, 20);
            this._deviceNameTextBox.TabIndex = 6;
            this._deviceNameTextBox.TextChanged += new System.EventHandler(this.CanOk);
            // 
            // projectWizardTabCtrl
            // 
            projectWizardTabCtrl.Controls.Add(mainTab);
            projectWizardTabCtrl.Controls.Add(couplerTab);
            projectWizardTabCtrl.Location = new System.Drawing.Point(12, 12);
            projectWizardTabCtrl.Name = "projectWizardTabCtrl";
            projectWizardTabCtrl.SelectedIndex = 0;
            projectWizardTabCtrl.Size = new System.Drawing.Size(577, 501);
            projectWizardTabCtrl.TabIndex = 23;
            // 
            // couplerTab
            // 
            couplerTab.BackColor = System.Drawing.SystemColors.Window;
            couplerTab.Location = new System.Drawing.Point(4, 22);
            couplerTab.Name = "couplerTab";
            couplerTab.Size = new System.Drawing.Size(569, 475);
            couplerTab.TabIndex = 1;
            couplerTab.Text = "Configure Coupler";
            // 
            // DriveProjectWizardForm
            // 
            this.AcceptButton = _okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = _cancelButton;
            this.ClientSize = new System.Drawing.Size(601, 552);
            this.Controls.Add(projectWizardTabCtrl);
            this.Controls.Add(_cancelButton);
            this.Controls.Add(_okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DriveProjectWizardForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Create a New Drive User Programming Project";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DupNewProjectWizardFormFormClosing);
            this.Load += new System.EventHandler(this.DupNewProjectWizardFormLoad);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            mainTab.ResumeLayout(false);
            mainTab.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            projectWizardTabCtrl.ResumeLayout(false);
            this.ResumeLayout(false);
            }
    }
}
