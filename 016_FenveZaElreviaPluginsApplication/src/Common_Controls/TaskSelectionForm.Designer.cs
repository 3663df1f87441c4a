namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Common_Controls
{
    partial class TaskSelectionForm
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
            this.groupBoxTasks = new System.Windows.Forms.GroupBox();
            this.labelTimeTaskDesc = new System.Windows.Forms.Label();
            this.flowLayoutPanelClockIntervalEditors = new System.Windows.Forms.FlowLayoutPanel();
            this._tasksCheckedListBox = new System.Windows.Forms.CheckedListBox();
            this.label2 = new System.Windows.Forms.Label();
            this._languageComboBox = new System.Windows.Forms.ComboBox();
            this.labelSelectTasks = new System.Windows.Forms.Label();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this.groupBoxTasks.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxTasks
            // 
            this.groupBoxTasks.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxTasks.Controls.Add(this.labelTimeTaskDesc);
            this.groupBoxTasks.Controls.Add(this.flowLayoutPanelClockIntervalEditors);
            this.groupBoxTasks.Controls.Add(this._tasksCheckedListBox);
            this.groupBoxTasks.Controls.Add(this.label2);
            this.groupBoxTasks.Controls.Add(this._languageComboBox);
            this.groupBoxTasks.Controls.Add(this.labelSelectTasks);
            this.groupBoxTasks.Location = new System.Drawing.Point(12, 12);
            this.groupBoxTasks.Name = "groupBoxTasks";
            this.groupBoxTasks.Size = new System.Drawing.Size(550, 258);
            this.groupBoxTasks.TabIndex = 35;
            this.groupBoxTasks.TabStop = false;
            this.groupBoxTasks.Text = "Tasks";
            // 
            // labelTimeTaskDesc
            // 
            this.labelTimeTaskDesc.Location = new System.Drawing.Point(413, 41);
            this.labelTimeTaskDesc.Name = "labelTimeTaskDesc";
            this.labelTimeTaskDesc.Size = new System.Drawing.Size(125, 30);
            this.labelTimeTaskDesc.TabIndex = 6;
            this.labelTimeTaskDesc.Text = "Set a cyclic task(s) time interval (e.g. t#200ms):";
            this.labelTimeTaskDesc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // flowLayoutPanelClockIntervalEditors
            // 
            this.flowLayoutPanelClockIntervalEditors.Location = new System.Drawing.Point(413, 74);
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
            this._tasksCheckedListBox.Location = new System.Drawing.Point(18, 49);
            this._tasksCheckedListBox.MultiColumn = true;
            this._tasksCheckedListBox.Name = "_tasksCheckedListBox";
            this._tasksCheckedListBox.Size = new System.Drawing.Size(359, 120);
            this._tasksCheckedListBox.TabIndex = 4;
            this._tasksCheckedListBox.ThreeDCheckBoxes = true;
            this._tasksCheckedListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnTasksCheckedListBoxItemCheck);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(15, 197);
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
            this._languageComboBox.Location = new System.Drawing.Point(18, 222);
            this._languageComboBox.Name = "_languageComboBox";
            this._languageComboBox.Size = new System.Drawing.Size(520, 21);
            this._languageComboBox.TabIndex = 3;
            this._languageComboBox.SelectedIndexChanged += new System.EventHandler(this.OnLanguageComboBoxSelectedIndexChanged);
            // 
            // labelSelectTasks
            // 
            this.labelSelectTasks.Location = new System.Drawing.Point(15, 16);
            this.labelSelectTasks.Name = "labelSelectTasks";
            this.labelSelectTasks.Size = new System.Drawing.Size(523, 19);
            this.labelSelectTasks.TabIndex = 3;
            this.labelSelectTasks.Text = "Selecting a task(s) here will create the task(s) and associated POU object(s) for the device.";
            this.labelSelectTasks.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(487, 277);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 37;
            this._cancelButton.Text = "Cancel";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Location = new System.Drawing.Point(406, 277);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 36;
            this._okButton.Text = "OK";
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // TaskSelectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(574, 309);
            this.ControlBox = false;
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this.groupBoxTasks);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TaskSelectionForm";
            this.ShowIcon = false;
            this.Text = "Add Default Tasks";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TaskSelectionForm_FormClosing);
            this.Load += new System.EventHandler(this.TaskSelectionForm_Load);
            this.groupBoxTasks.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxTasks;
        private System.Windows.Forms.Label labelTimeTaskDesc;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelClockIntervalEditors;
        private System.Windows.Forms.CheckedListBox _tasksCheckedListBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox _languageComboBox;
        private System.Windows.Forms.Label labelSelectTasks;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _okButton;
    }
}
