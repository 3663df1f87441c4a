namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.StorageFormatManager.ProjectMigration
{
	partial class ProjectMigrationControl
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
			this.cbEnableAutoSFUpdate = new System.Windows.Forms.CheckBox();
			this.labelEnableAutoSFUpdate = new System.Windows.Forms.Label();
			this.labelEnableAutoBackup = new System.Windows.Forms.Label();
			this.cbHideLossOfDataWarnings = new System.Windows.Forms.CheckBox();
			this.labelHideLossOfDataWarnings = new System.Windows.Forms.Label();
			this.cbEnableAutoBackup = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// cbEnableAutoSFUpdate
			// 
			this.cbEnableAutoSFUpdate.AutoSize = true;
			this.cbEnableAutoSFUpdate.Location = new System.Drawing.Point(188, 5);
			this.cbEnableAutoSFUpdate.Name = "cbEnableAutoSFUpdate";
			this.cbEnableAutoSFUpdate.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.cbEnableAutoSFUpdate.Size = new System.Drawing.Size(15, 14);
			this.cbEnableAutoSFUpdate.TabIndex = 1;
			this.cbEnableAutoSFUpdate.UseVisualStyleBackColor = true;
			this.cbEnableAutoSFUpdate.CheckedChanged += new System.EventHandler(this.EnableAutoStorageFormatUpdate_CheckedChanged);
			// 
			// labelEnableAutoSFUpdate
			// 
			this.labelEnableAutoSFUpdate.Location = new System.Drawing.Point(3, 0);
			this.labelEnableAutoSFUpdate.Name = "labelEnableAutoSFUpdate";
			this.labelEnableAutoSFUpdate.Size = new System.Drawing.Size(158, 22);
			this.labelEnableAutoSFUpdate.TabIndex = 0;
			this.labelEnableAutoSFUpdate.Text = "Enable Auto Storage Update";
			this.labelEnableAutoSFUpdate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelEnableAutoBackup
			// 
			this.labelEnableAutoBackup.Location = new System.Drawing.Point(3, 22);
			this.labelEnableAutoBackup.Name = "labelEnableAutoBackup";
			this.labelEnableAutoBackup.Size = new System.Drawing.Size(179, 22);
			this.labelEnableAutoBackup.TabIndex = 2;
			this.labelEnableAutoBackup.Text = "Enable Automatic Project Backup";
			this.labelEnableAutoBackup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbHideLossOfDataWarnings
			// 
			this.cbHideLossOfDataWarnings.AutoSize = true;
			this.cbHideLossOfDataWarnings.Location = new System.Drawing.Point(188, 49);
			this.cbHideLossOfDataWarnings.Name = "cbHideLossOfDataWarnings";
			this.cbHideLossOfDataWarnings.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.cbHideLossOfDataWarnings.Size = new System.Drawing.Size(15, 14);
			this.cbHideLossOfDataWarnings.TabIndex = 3;
			this.cbHideLossOfDataWarnings.UseVisualStyleBackColor = true;
			// 
			// labelHideLossOfDataWarnings
			// 
			this.labelHideLossOfDataWarnings.Location = new System.Drawing.Point(3, 44);
			this.labelHideLossOfDataWarnings.Name = "labelHideLossOfDataWarnings";
			this.labelHideLossOfDataWarnings.Size = new System.Drawing.Size(179, 22);
			this.labelHideLossOfDataWarnings.TabIndex = 4;
			this.labelHideLossOfDataWarnings.Text = "Hide Loss of Data Warning";
			this.labelHideLossOfDataWarnings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbEnableAutoBackup
			// 
			this.cbEnableAutoBackup.AutoSize = true;
			this.cbEnableAutoBackup.Enabled = false;
			this.cbEnableAutoBackup.Location = new System.Drawing.Point(188, 27);
			this.cbEnableAutoBackup.Name = "cbEnableAutoBackup";
			this.cbEnableAutoBackup.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.cbEnableAutoBackup.Size = new System.Drawing.Size(15, 14);
			this.cbEnableAutoBackup.TabIndex = 5;
			this.cbEnableAutoBackup.UseVisualStyleBackColor = true;
			// 
			// ProjectMigrationControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cbEnableAutoBackup);
			this.Controls.Add(this.labelHideLossOfDataWarnings);
			this.Controls.Add(this.cbHideLossOfDataWarnings);
			this.Controls.Add(this.labelEnableAutoBackup);
			this.Controls.Add(this.cbEnableAutoSFUpdate);
			this.Controls.Add(this.labelEnableAutoSFUpdate);
			this.Name = "ProjectMigrationControl";
			this.Size = new System.Drawing.Size(464, 328);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private System.Windows.Forms.CheckBox cbEnableAutoSFUpdate;
		private System.Windows.Forms.Label labelEnableAutoSFUpdate;
		private System.Windows.Forms.Label labelEnableAutoBackup;
		private System.Windows.Forms.CheckBox cbHideLossOfDataWarnings;
		private System.Windows.Forms.Label labelHideLossOfDataWarnings;
		private System.Windows.Forms.CheckBox cbEnableAutoBackup;
	}
}
