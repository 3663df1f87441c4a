namespace FenveZa.MachineControlStudio.ProjectWizards.Controls
{
    partial class FFMCiWizard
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
            this.groupBoxTasks = new System.Windows.Forms.GroupBox();
            this.labelTimeTaskDesc = new System.Windows.Forms.Label();
            this.flowLayoutPanelClockIntervalEditors = new System.Windows.Forms.FlowLayoutPanel();
            this._tasksCheckedListBox = new System.Windows.Forms.CheckedListBox();
            this.label2 = new System.Windows.Forms.Label();
            this._languageComboBox = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBoxPlcOpen = new System.Windows.Forms.GroupBox();
            this.pictureBoxVirtualAxis = new System.Windows.Forms.PictureBox();
            this.pictureBoxEncoderAxis = new System.Windows.Forms.PictureBox();
            this.pictureBoxDriveAxis = new System.Windows.Forms.PictureBox();
            this.numericUpDownVirtualAxis = new System.Windows.Forms.NumericUpDown();
            this.labelVirtualAxis = new System.Windows.Forms.Label();
            this.numericUpDownEncoderAxis = new System.Windows.Forms.NumericUpDown();
            this.labelEncoderAxis = new System.Windows.Forms.Label();
            this.numericUpDownDriveAxis = new System.Windows.Forms.NumericUpDown();
            this.labelDriveAxis = new System.Windows.Forms.Label();
            this.labelPlcOpen = new System.Windows.Forms.Label();
            this.numericUpDownRemoteAxis = new System.Windows.Forms.NumericUpDown();
            this.labelRemoteAxis = new System.Windows.Forms.Label();
            this.pictureBoxRemoteAxis = new System.Windows.Forms.PictureBox();
            this.groupBoxTasks.SuspendLayout();
            this.groupBoxPlcOpen.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVirtualAxis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEncoderAxis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDriveAxis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVirtualAxis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownEncoderAxis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDriveAxis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRemoteAxis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRemoteAxis)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxTasks
            // 
            this.groupBoxTasks.Controls.Add(this.labelTimeTaskDesc);
            this.groupBoxTasks.Controls.Add(this.flowLayoutPanelClockIntervalEditors);
            this.groupBoxTasks.Controls.Add(this._tasksCheckedListBox);
            this.groupBoxTasks.Controls.Add(this.label2);
            this.groupBoxTasks.Controls.Add(this._languageComboBox);
            this.groupBoxTasks.Controls.Add(this.label5);
            this.groupBoxTasks.Location = new System.Drawing.Point(13, 3);
            this.groupBoxTasks.Name = "groupBoxTasks";
            this.groupBoxTasks.Size = new System.Drawing.Size(550, 270);
            this.groupBoxTasks.TabIndex = 35;
            this.groupBoxTasks.TabStop = false;
            this.groupBoxTasks.Text = "Tasks";
            // 
            // labelTimeTaskDesc
            // 
            this.labelTimeTaskDesc.Location = new System.Drawing.Point(413, 50);
            this.labelTimeTaskDesc.Name = "labelTimeTaskDesc";
            this.labelTimeTaskDesc.Size = new System.Drawing.Size(125, 30);
            this.labelTimeTaskDesc.TabIndex = 6;
            this.labelTimeTaskDesc.Text = "Set a cyclic task(s) time interval (e.g. t#200ms):";
            this.labelTimeTaskDesc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // flowLayoutPanelClockIntervalEditors
            // 
            this.flowLayoutPanelClockIntervalEditors.Location = new System.Drawing.Point(413, 83);
            this.flowLayoutPanelClockIntervalEditors.Margin = new System.Windows.Forms.Padding(1);
            this.flowLayoutPanelClockIntervalEditors.Name = "flowLayoutPanelClockIntervalEditors";
            this.flowLayoutPanelClockIntervalEditors.Size = new System.Drawing.Size(125, 133);
            this.flowLayoutPanelClockIntervalEditors.TabIndex = 5;
            // 
            // _tasksCheckedListBox
            // 
            this._tasksCheckedListBox.BackColor = System.Drawing.SystemColors.Window;
            this._tasksCheckedListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._tasksCheckedListBox.CheckOnClick = true;
            this._tasksCheckedListBox.ColumnWidth = 250;
            this._tasksCheckedListBox.FormattingEnabled = true;
            this._tasksCheckedListBox.Location = new System.Drawing.Point(18, 58);
            this._tasksCheckedListBox.MultiColumn = true;
            this._tasksCheckedListBox.Name = "_tasksCheckedListBox";
            this._tasksCheckedListBox.Size = new System.Drawing.Size(359, 120);
            this._tasksCheckedListBox.TabIndex = 4;
            this._tasksCheckedListBox.ThreeDCheckBoxes = true;
            // conditionally hide controls for cyclic setup to only be visible when a cyclic task is selected
            this._tasksCheckedListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnTasksCheckedListBoxItemCheck);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(15, 206);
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
            this._languageComboBox.Location = new System.Drawing.Point(18, 231);
            this._languageComboBox.Name = "_languageComboBox";
            this._languageComboBox.Size = new System.Drawing.Size(520, 21);
            this._languageComboBox.TabIndex = 3;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(15, 16);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(523, 30);
            this.label5.TabIndex = 3;
            this.label5.Text = "Selecting a task(s) here will create the task(s) and associated POU object(s) for" +
                " the onboard MCi in the new project";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBoxPlcOpen
            // 
            this.groupBoxPlcOpen.Controls.Add(this.pictureBoxRemoteAxis);
            this.groupBoxPlcOpen.Controls.Add(this.labelRemoteAxis);
            this.groupBoxPlcOpen.Controls.Add(this.numericUpDownRemoteAxis);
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
            this.groupBoxPlcOpen.Location = new System.Drawing.Point(13, 279);
            this.groupBoxPlcOpen.Name = "groupBoxPlcOpen";
            this.groupBoxPlcOpen.Size = new System.Drawing.Size(550, 114);
            this.groupBoxPlcOpen.TabIndex = 40;
            this.groupBoxPlcOpen.TabStop = false;
            this.groupBoxPlcOpen.Text = "PLCopen";
            // 
            // pictureBoxVirtualAxis
            // 
            this.pictureBoxVirtualAxis.Image = global::FenveZa.MachineControlStudio.ProjectWizards.Properties.Resources.VirtualAxis;
            this.pictureBoxVirtualAxis.Location = new System.Drawing.Point(327, 54);
            this.pictureBoxVirtualAxis.Name = "pictureBoxVirtualAxis";
            this.pictureBoxVirtualAxis.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxVirtualAxis.TabIndex = 12;
            this.pictureBoxVirtualAxis.TabStop = false;
            // 
            // pictureBoxEncoderAxis
            // 
            this.pictureBoxEncoderAxis.Image = global::FenveZa.MachineControlStudio.ProjectWizards.Properties.Resources.EncoderAxis;
            this.pictureBoxEncoderAxis.Location = new System.Drawing.Point(165, 54);
            this.pictureBoxEncoderAxis.Name = "pictureBoxEncoderAxis";
            this.pictureBoxEncoderAxis.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxEncoderAxis.TabIndex = 11;
            this.pictureBoxEncoderAxis.TabStop = false;
            // 
            // pictureBoxDriveAxis
            // 
            this.pictureBoxDriveAxis.Image = global::FenveZa.MachineControlStudio.ProjectWizards.Properties.Resources.DriveAxis;
            this.pictureBoxDriveAxis.Location = new System.Drawing.Point(18, 54);
            this.pictureBoxDriveAxis.Name = "pictureBoxDriveAxis";
            this.pictureBoxDriveAxis.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxDriveAxis.TabIndex = 10;
            this.pictureBoxDriveAxis.TabStop = false;
            // 
            // numericUpDownVirtualAxis
            // 
            this.numericUpDownVirtualAxis.Location = new System.Drawing.Point(409, 54);
            this.numericUpDownVirtualAxis.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownVirtualAxis.Name = "numericUpDownVirtualAxis";
            this.numericUpDownVirtualAxis.Size = new System.Drawing.Size(51, 20);
            this.numericUpDownVirtualAxis.TabIndex = 9;
            this.numericUpDownVirtualAxis.ValueChanged += new System.EventHandler(this.NumericUpDownVirtualAxis_ValueChanged);
            // 
            // labelVirtualAxis
            // 
            this.labelVirtualAxis.AutoSize = true;
            this.labelVirtualAxis.Location = new System.Drawing.Point(345, 56);
            this.labelVirtualAxis.Name = "labelVirtualAxis";
            this.labelVirtualAxis.Size = new System.Drawing.Size(58, 13);
            this.labelVirtualAxis.TabIndex = 8;
            this.labelVirtualAxis.Text = "Virtual Axis";
            // 
            // numericUpDownEncoderAxis
            // 
            this.numericUpDownEncoderAxis.Location = new System.Drawing.Point(258, 54);
            this.numericUpDownEncoderAxis.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownEncoderAxis.Name = "numericUpDownEncoderAxis";
            this.numericUpDownEncoderAxis.Size = new System.Drawing.Size(51, 20);
            this.numericUpDownEncoderAxis.TabIndex = 7;
            this.numericUpDownEncoderAxis.ValueChanged += new System.EventHandler(this.NumericUpDownEncoderAxis_ValueChanged);
            // 
            // labelEncoderAxis
            // 
            this.labelEncoderAxis.AutoSize = true;
            this.labelEncoderAxis.Location = new System.Drawing.Point(183, 56);
            this.labelEncoderAxis.Name = "labelEncoderAxis";
            this.labelEncoderAxis.Size = new System.Drawing.Size(69, 13);
            this.labelEncoderAxis.TabIndex = 6;
            this.labelEncoderAxis.Text = "Encoder Axis";
            // 
            // numericUpDownDriveAxis
            // 
            this.numericUpDownDriveAxis.Location = new System.Drawing.Point(96, 54);
            this.numericUpDownDriveAxis.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownDriveAxis.Name = "numericUpDownDriveAxis";
            this.numericUpDownDriveAxis.Size = new System.Drawing.Size(51, 20);
            this.numericUpDownDriveAxis.TabIndex = 5;
            this.numericUpDownDriveAxis.ValueChanged += new System.EventHandler(this.NumericUpDownDriveAxis_ValueChanged);
            // 
            // labelDriveAxis
            // 
            this.labelDriveAxis.AutoSize = true;
            this.labelDriveAxis.Location = new System.Drawing.Point(36, 56);
            this.labelDriveAxis.Name = "labelDriveAxis";
            this.labelDriveAxis.Size = new System.Drawing.Size(54, 13);
            this.labelDriveAxis.TabIndex = 4;
            this.labelDriveAxis.Text = "Drive Axis";
            // 
            // labelPlcOpen
            // 
            this.labelPlcOpen.Location = new System.Drawing.Point(15, 16);
            this.labelPlcOpen.Name = "labelPlcOpen";
            this.labelPlcOpen.Size = new System.Drawing.Size(523, 31);
            this.labelPlcOpen.TabIndex = 3;
            this.labelPlcOpen.Text = "To automatically add PLCopen Axis Devices to the onboard MCi in your project speci" +
                "fy the quantity required below...";
            this.labelPlcOpen.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // numericUpDownRemoteAxis
            // 
            this.numericUpDownRemoteAxis.Location = new System.Drawing.Point(108, 82);
            this.numericUpDownRemoteAxis.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownRemoteAxis.Name = "numericUpDownRemoteAxis";
            this.numericUpDownRemoteAxis.Size = new System.Drawing.Size(51, 20);
            this.numericUpDownRemoteAxis.TabIndex = 18;
            this.numericUpDownRemoteAxis.ValueChanged += new System.EventHandler(this.NumericUpDownRemoteAxis_ValueChanged);
            // 
            // labelRemoteAxis
            // 
            this.labelRemoteAxis.AutoSize = true;
            this.labelRemoteAxis.Location = new System.Drawing.Point(36, 85);
            this.labelRemoteAxis.Name = "labelRemoteAxis";
            this.labelRemoteAxis.Size = new System.Drawing.Size(66, 13);
            this.labelRemoteAxis.TabIndex = 19;
            this.labelRemoteAxis.Text = "Remote Axis";
            // 
            // pictureBoxRemoteAxis
            // 
            this.pictureBoxRemoteAxis.Image = global::FenveZa.MachineControlStudio.ProjectWizards.Properties.Resources.RemoteAxis;
            this.pictureBoxRemoteAxis.Location = new System.Drawing.Point(18, 82);
            this.pictureBoxRemoteAxis.Name = "pictureBoxRemoteAxis";
            this.pictureBoxRemoteAxis.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxRemoteAxis.TabIndex = 20;
            this.pictureBoxRemoteAxis.TabStop = false;
            // 
            // FFMCiWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.groupBoxPlcOpen);
            this.Controls.Add(this.groupBoxTasks);
            this.Name = "FFMCiWizard";
            this.Size = new System.Drawing.Size(576, 475);
            this.groupBoxTasks.ResumeLayout(false);
            this.groupBoxPlcOpen.ResumeLayout(false);
            this.groupBoxPlcOpen.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVirtualAxis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEncoderAxis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDriveAxis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVirtualAxis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownEncoderAxis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDriveAxis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRemoteAxis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRemoteAxis)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxTasks;
        private System.Windows.Forms.Label labelTimeTaskDesc;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelClockIntervalEditors;
        private System.Windows.Forms.CheckedListBox _tasksCheckedListBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox _languageComboBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox groupBoxPlcOpen;
        private System.Windows.Forms.PictureBox pictureBoxVirtualAxis;
        private System.Windows.Forms.PictureBox pictureBoxEncoderAxis;
        private System.Windows.Forms.PictureBox pictureBoxDriveAxis;
        private System.Windows.Forms.NumericUpDown numericUpDownVirtualAxis;
        private System.Windows.Forms.Label labelVirtualAxis;
        private System.Windows.Forms.NumericUpDown numericUpDownEncoderAxis;
        private System.Windows.Forms.Label labelEncoderAxis;
        private System.Windows.Forms.NumericUpDown numericUpDownDriveAxis;
        private System.Windows.Forms.Label labelDriveAxis;
        private System.Windows.Forms.Label labelPlcOpen;
        private System.Windows.Forms.NumericUpDown numericUpDownRemoteAxis;
        private System.Windows.Forms.PictureBox pictureBoxRemoteAxis;
        private System.Windows.Forms.Label labelRemoteAxis;
    }
}
