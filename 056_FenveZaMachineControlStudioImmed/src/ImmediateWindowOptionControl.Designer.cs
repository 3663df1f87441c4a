namespace FenveZa.MachineControlStudio.ImmediateWindow
{
    partial class ImmediateWindowOptionControl
    {
        private System.ComponentModel.IContainer components = null;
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
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.foregroundColorLabel = new System.Windows.Forms.Label();
            this.backgroundColorLabel = new System.Windows.Forms.Label();
            this.foregroundColorPicker = new _3S.ElreVia.Controls.Controls.ColorPicker();
            this.backgroundColorPicker = new _3S.ElreVia.Controls.Controls.ColorPicker();
            this.warningColorPicker = new _3S.ElreVia.Controls.Controls.ColorPicker();
            this.errorColorPicker = new _3S.ElreVia.Controls.Controls.ColorPicker();
            this.warningColorLabel = new System.Windows.Forms.Label();
            this.errorColorLabel = new System.Windows.Forms.Label();
            this.successColorPicker = new _3S.ElreVia.Controls.Controls.ColorPicker();
            this.successColorLabel = new System.Windows.Forms.Label();
            this.buttonResetToDefaults = new System.Windows.Forms.Button();
            this.contextMenuStripThemes = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.defaultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.consoleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.terminalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.highContrastToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkBoxCompactMode = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoCorrect = new System.Windows.Forms.CheckBox();
            this.contextMenuStripThemes.SuspendLayout();
            this.SuspendLayout();
            // 
            // colorDialog
            // 
            this.colorDialog.FullOpen = true;
            // 
            // foregroundColorLabel
            // 
            this.foregroundColorLabel.Location = new System.Drawing.Point(0, 0);
            this.foregroundColorLabel.Name = "foregroundColorLabel";
            this.foregroundColorLabel.Size = new System.Drawing.Size(122, 22);
            this.foregroundColorLabel.TabIndex = 1;
            this.foregroundColorLabel.Text = "Foreground color:";
            this.foregroundColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // backgroundColorLabel
            // 
            this.backgroundColorLabel.Location = new System.Drawing.Point(0, 24);
            this.backgroundColorLabel.Name = "backgroundColorLabel";
            this.backgroundColorLabel.Size = new System.Drawing.Size(122, 22);
            this.backgroundColorLabel.TabIndex = 1;
            this.backgroundColorLabel.Text = "Background color:";
            this.backgroundColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // foregroundColorPicker
            // 
            this.foregroundColorPicker.Color = System.Drawing.Color.Black;
            this.foregroundColorPicker.Location = new System.Drawing.Point(128, 0);
            this.foregroundColorPicker.Name = "foregroundColorPicker";
            this.foregroundColorPicker.SelectedNamedColor = null;
            this.foregroundColorPicker.Size = new System.Drawing.Size(159, 22);
            this.foregroundColorPicker.TabIndex = 2;
            // 
            // backgroundColorPicker
            // 
            this.backgroundColorPicker.Color = System.Drawing.Color.Black;
            this.backgroundColorPicker.Location = new System.Drawing.Point(128, 24);
            this.backgroundColorPicker.Name = "backgroundColorPicker";
            this.backgroundColorPicker.SelectedNamedColor = null;
            this.backgroundColorPicker.Size = new System.Drawing.Size(159, 22);
            this.backgroundColorPicker.TabIndex = 3;
            // 
            // warningColorPicker
            // 
            this.warningColorPicker.Color = System.Drawing.Color.Black;
            this.warningColorPicker.Location = new System.Drawing.Point(128, 72);
            this.warningColorPicker.Name = "warningColorPicker";
            this.warningColorPicker.SelectedNamedColor = null;
            this.warningColorPicker.Size = new System.Drawing.Size(159, 22);
            this.warningColorPicker.TabIndex = 7;
            // 
            // errorColorPicker
            // 
            this.errorColorPicker.Color = System.Drawing.Color.Black;
            this.errorColorPicker.Location = new System.Drawing.Point(128, 48);
            this.errorColorPicker.Name = "errorColorPicker";
            this.errorColorPicker.SelectedNamedColor = null;
            this.errorColorPicker.Size = new System.Drawing.Size(159, 22);
            this.errorColorPicker.TabIndex = 6;
            // 
            // warningColorLabel
            // 
            this.warningColorLabel.Location = new System.Drawing.Point(0, 72);
            this.warningColorLabel.Name = "warningColorLabel";
            this.warningColorLabel.Size = new System.Drawing.Size(122, 22);
            this.warningColorLabel.TabIndex = 4;
            this.warningColorLabel.Text = "Warning color:";
            this.warningColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // errorColorLabel
            // 
            this.errorColorLabel.Location = new System.Drawing.Point(0, 48);
            this.errorColorLabel.Name = "errorColorLabel";
            this.errorColorLabel.Size = new System.Drawing.Size(122, 22);
            this.errorColorLabel.TabIndex = 5;
            this.errorColorLabel.Text = "Error color:";
            this.errorColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // successColorPicker
            // 
            this.successColorPicker.Color = System.Drawing.Color.Black;
            this.successColorPicker.Location = new System.Drawing.Point(128, 96);
            this.successColorPicker.Name = "successColorPicker";
            this.successColorPicker.SelectedNamedColor = null;
            this.successColorPicker.Size = new System.Drawing.Size(159, 22);
            this.successColorPicker.TabIndex = 10;
            // 
            // successColorLabel
            // 
            this.successColorLabel.Location = new System.Drawing.Point(0, 96);
            this.successColorLabel.Name = "successColorLabel";
            this.successColorLabel.Size = new System.Drawing.Size(122, 22);
            this.successColorLabel.TabIndex = 9;
            this.successColorLabel.Text = "Success color:";
            this.successColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonResetToDefaults
            // 
            this.buttonResetToDefaults.Location = new System.Drawing.Point(354, 0);
            this.buttonResetToDefaults.Name = "buttonResetToDefaults";
            this.buttonResetToDefaults.Size = new System.Drawing.Size(110, 23);
            this.buttonResetToDefaults.TabIndex = 11;
            this.buttonResetToDefaults.Text = "Reset to Defaults";
            this.buttonResetToDefaults.UseVisualStyleBackColor = true;
            this.buttonResetToDefaults.Click += new System.EventHandler(this.buttonResetToDefaults_Click);
            // 
            // contextMenuStripThemes
            // 
            this.contextMenuStripThemes.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.defaultToolStripMenuItem,
            this.consoleToolStripMenuItem,
            this.terminalToolStripMenuItem,
            this.highContrastToolStripMenuItem});
            this.contextMenuStripThemes.Name = "contextMenuStripThemes";
            this.contextMenuStripThemes.Size = new System.Drawing.Size(122, 92);            
            // 
            // defaultToolStripMenuItem
            // 
            this.defaultToolStripMenuItem.Name = "defaultToolStripMenuItem";
            this.defaultToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
            this.defaultToolStripMenuItem.Text = "Default";
            this.defaultToolStripMenuItem.Click += new System.EventHandler(this.defaultToolStripMenuItem_Click);
            // 
            // consoleToolStripMenuItem
            // 
            this.consoleToolStripMenuItem.Name = "consoleToolStripMenuItem";
            this.consoleToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
            this.consoleToolStripMenuItem.Text = "Console";
            this.consoleToolStripMenuItem.Click += new System.EventHandler(this.consoleToolStripMenuItem_Click);
            // 
            // terminalToolStripMenuItem
            // 
            this.terminalToolStripMenuItem.Name = "terminalToolStripMenuItem";
            this.terminalToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
            this.terminalToolStripMenuItem.Text = "Terminal";
            this.terminalToolStripMenuItem.Click += new System.EventHandler(this.terminalToolStripMenuItem_Click);
            // 
            // highContrastToolStripMenuItem
            // 
            this.highContrastToolStripMenuItem.Name = "highContrastToolStripMenuItem";
            this.highContrastToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
            this.highContrastToolStripMenuItem.Text = "Contrast";
            this.highContrastToolStripMenuItem.Click += new System.EventHandler(this.highContrastToolStripMenuItem_Click);
            // 
            // checkBoxCompactMode
            // 
            this.checkBoxCompactMode.AutoSize = true;
            this.checkBoxCompactMode.Location = new System.Drawing.Point(3, 167);
            this.checkBoxCompactMode.Name = "checkBoxCompactMode";
            this.checkBoxCompactMode.Size = new System.Drawing.Size(98, 17);
            this.checkBoxCompactMode.TabIndex = 12;
            this.checkBoxCompactMode.Text = "Compact Mode";
            this.checkBoxCompactMode.UseVisualStyleBackColor = true;
            // 
            // checkBoxAutoCorrect
            // 
            this.checkBoxAutoCorrect.AutoSize = true;
            this.checkBoxAutoCorrect.Location = new System.Drawing.Point(3, 144);
            this.checkBoxAutoCorrect.Name = "checkBoxAutoCorrect";
            this.checkBoxAutoCorrect.Size = new System.Drawing.Size(288, 17);
            this.checkBoxAutoCorrect.TabIndex = 13;
            this.checkBoxAutoCorrect.Text = "Auto-correct device and application names when typing";
            this.checkBoxAutoCorrect.UseVisualStyleBackColor = true;
            // 
            // ImmediateWindowOptionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxAutoCorrect);
            this.Controls.Add(this.checkBoxCompactMode);
            this.Controls.Add(this.buttonResetToDefaults);
            this.Controls.Add(this.successColorPicker);
            this.Controls.Add(this.successColorLabel);
            this.Controls.Add(this.warningColorPicker);
            this.Controls.Add(this.errorColorPicker);
            this.Controls.Add(this.warningColorLabel);
            this.Controls.Add(this.errorColorLabel);
            this.Controls.Add(this.backgroundColorPicker);
            this.Controls.Add(this.foregroundColorPicker);
            this.Controls.Add(this.backgroundColorLabel);
            this.Controls.Add(this.foregroundColorLabel);
            this.Name = "ImmediateWindowOptionControl";
            this.Size = new System.Drawing.Size(464, 328);
            this.contextMenuStripThemes.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ColorDialog colorDialog;
        private System.Windows.Forms.Label foregroundColorLabel;
        private System.Windows.Forms.Label backgroundColorLabel;
        private _3S.ElreVia.Controls.Controls.ColorPicker foregroundColorPicker;
        private _3S.ElreVia.Controls.Controls.ColorPicker backgroundColorPicker;
        private _3S.ElreVia.Controls.Controls.ColorPicker warningColorPicker;
        private _3S.ElreVia.Controls.Controls.ColorPicker errorColorPicker;
        private System.Windows.Forms.Label warningColorLabel;
        private System.Windows.Forms.Label errorColorLabel;
        private _3S.ElreVia.Controls.Controls.ColorPicker successColorPicker;
        private System.Windows.Forms.Label successColorLabel;
        private System.Windows.Forms.Button buttonResetToDefaults;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripThemes;
        private System.Windows.Forms.ToolStripMenuItem defaultToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem consoleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem terminalToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem highContrastToolStripMenuItem;
        private System.Windows.Forms.CheckBox checkBoxCompactMode;
        private System.Windows.Forms.CheckBox checkBoxAutoCorrect;
    }
}
