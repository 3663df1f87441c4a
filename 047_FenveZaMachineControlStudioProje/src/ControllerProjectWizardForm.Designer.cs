using System;
using System.Windows.Forms;
using FenveZa.MachineControlStudio.ProjectWizards.Controls;

namespace FenveZa.MachineControlStudio.ProjectWizards
{
    partial class ControllerProjectWizardForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() 
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControllerProjectWizardForm));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this._languageComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelTimeTaskDesc = new System.Windows.Forms.Label();
            this.flowLayoutPanelClockIntervalEditors = new System.Windows.Forms.FlowLayoutPanel();
            this.label3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this._tasksCheckedListBox = new FenveZa.MachineControlStudio.ProjectWizards.Controls.EnhancedCheckedListBox();
            this._deviceNameTextBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.lblDriveType = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._mastersCheckList = new FenveZa.MachineControlStudio.ProjectWizards.Controls.EnhancedCheckedListBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "PC-RTE.ico");
            this.imageList1.Images.SetKeyName(1, "Minus.png");
            this.imageList1.Images.SetKeyName(2, "Plus.png");
            this.imageList1.Images.SetKeyName(3, "PC-RTE-Slave.ico");
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(492, 357);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 7;
            this._cancelButton.Text = "Cancel";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Location = new System.Drawing.Point(411, 357);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 6;
            this._okButton.Text = "OK";
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // _languageComboBox
            // 
            this._languageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._languageComboBox.FormattingEnabled = true;
            this._languageComboBox.Location = new System.Drawing.Point(6, 168);
            this._languageComboBox.Name = "_languageComboBox";
            this._languageComboBox.Size = new System.Drawing.Size(538, 21);
            this._languageComboBox.TabIndex = 6;
            this._languageComboBox.SelectedIndexChanged += new System.EventHandler(this.OnLanguageComboBoxSelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(555, 43);
            this.label1.TabIndex = 13;
            this.label1.Text = "You are about to create a new project to allow creation of a user program that wil" +
                               "l execute on an MCz200/MCz600.  Use the options below to select the initial stat" +
                               "e of this project.";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelTimeTaskDesc);
            this.groupBox1.Controls.Add(this._languageComboBox);
            this.groupBox1.Controls.Add(this.flowLayoutPanelClockIntervalEditors);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this._tasksCheckedListBox);
            this.groupBox1.Location = new System.Drawing.Point(15, 101);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(552, 199);
            this.groupBox1.TabIndex = 26;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Tasks";
            // 
            // labelTimeTaskDesc
            // 
            this.labelTimeTaskDesc.Location = new System.Drawing.Point(394, 16);
            this.labelTimeTaskDesc.Name = "labelTimeTaskDesc";
            this.labelTimeTaskDesc.Size = new System.Drawing.Size(150, 30);
            this.labelTimeTaskDesc.TabIndex = 8;
            this.labelTimeTaskDesc.Text = "Set the clock task time interval (e.g. t#200ms):";
            this.labelTimeTaskDesc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelTimeTaskDesc.Visible = false;
            // 
            // flowLayoutPanelClockIntervalEditors
            // 
            this.flowLayoutPanelClockIntervalEditors.Location = new System.Drawing.Point(394, 49);
            this.flowLayoutPanelClockIntervalEditors.Margin = new System.Windows.Forms.Padding(1);
            this.flowLayoutPanelClockIntervalEditors.Name = "flowLayoutPanelClockIntervalEditors";
            this.flowLayoutPanelClockIntervalEditors.Size = new System.Drawing.Size(150, 103);
            this.flowLayoutPanelClockIntervalEditors.TabIndex = 7;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 143);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(129, 21);
            this.label3.TabIndex = 3;
            this.label3.Text = "Language for task POUs";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(6, 16);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(343, 30);
            this.label5.TabIndex = 3;
            this.label5.Text = "Selecting a task(s) here will create the task(s) and associated POU object(s) in " +
                               "the new project";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _tasksCheckedListBox
            // 
            this._tasksCheckedListBox.BackColor = System.Drawing.SystemColors.Control;
            this._tasksCheckedListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._tasksCheckedListBox.CheckOnClick = true;
            this._tasksCheckedListBox.ColumnWidth = 250;
            this._tasksCheckedListBox.FormattingEnabled = true;
            this._tasksCheckedListBox.Items.AddRange(new object[] {
            "Freewheeling1",
            "Freewheeling2",
            "Freewheeling3",
            "Cyclic1",
            "Cyclic2",
            "Cyclic3"});
            this._tasksCheckedListBox.Location = new System.Drawing.Point(9, 49);
            this._tasksCheckedListBox.MultiColumn = true;
            this._tasksCheckedListBox.Name = "_tasksCheckedListBox";
            this._tasksCheckedListBox.Size = new System.Drawing.Size(340, 90);
            this._tasksCheckedListBox.TabIndex = 4;
            this._tasksCheckedListBox.ThreeDCheckBoxes = true;
            this._tasksCheckedListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnTasksCheckedListBoxItemCheck);
            // 
            // _deviceNameTextBox
            // 
            this._deviceNameTextBox.Location = new System.Drawing.Point(15, 77);
            this._deviceNameTextBox.MaxLength = 128;
            this._deviceNameTextBox.Name = "_deviceNameTextBox";
            this._deviceNameTextBox.Size = new System.Drawing.Size(293, 20);
            this._deviceNameTextBox.TabIndex = 25;
            this._deviceNameTextBox.Text = "PLC";
            this._deviceNameTextBox.TextChanged += new System.EventHandler(this.OnDeviceNameTextChanged);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(313, 53);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(246, 21);
            this.label4.TabIndex = 23;
            this.label4.Text = "Type of device to be programmed";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(12, 52);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(296, 21);
            this.label6.TabIndex = 24;
            this.label6.Text = "Device name in project";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDriveType
            // 
            this.lblDriveType.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblDriveType.Location = new System.Drawing.Point(316, 75);
            this.lblDriveType.Name = "lblDriveType";
            this.lblDriveType.Size = new System.Drawing.Size(243, 21);
            this.lblDriveType.TabIndex = 27;
            this.lblDriveType.Text = "Unknown Type";
            this.lblDriveType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this._mastersCheckList);
            this.groupBox2.Location = new System.Drawing.Point(15, 303);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(551, 48);
            this.groupBox2.TabIndex = 28;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Fieldbus Masters";
            // 
            // _mastersCheckList
            // 
            this._mastersCheckList.BackColor = System.Drawing.SystemColors.Control;
            this._mastersCheckList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._mastersCheckList.CheckOnClick = true;
            this._mastersCheckList.FormattingEnabled = true;
            this._mastersCheckList.Location = new System.Drawing.Point(14, 18);
            this._mastersCheckList.MultiColumn = true;
            this._mastersCheckList.Name = "_mastersCheckList";
            this._mastersCheckList.Size = new System.Drawing.Size(485, 15);
            this._mastersCheckList.TabIndex = 0;
            this._mastersCheckList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnMasterItemCheck);
            // 
            // ControllerProjectWizardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(579, 392);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.lblDriveType);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._deviceNameTextBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ControllerProjectWizardForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Create a new MCz200/MCz600 Project";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.ComboBox _languageComboBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label labelTimeTaskDesc;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelClockIntervalEditors;
        private EnhancedCheckedListBox _tasksCheckedListBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox _deviceNameTextBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label lblDriveType;
        private System.Windows.Forms.GroupBox groupBox2;
        private EnhancedCheckedListBox _mastersCheckList;
    }
}
