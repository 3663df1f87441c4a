/*
 * Builds a fixed, topmost crash dialog whose single button closes it with an OK result, whether it
 * is clicked or Escape is pressed. It also tells whether the user left the restart option checked.
 * A caller hands it the BugReport through SetBugReport and reads Restart once the dialog closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.Properties;

namespace PELTELOR.ElreVia.Main
{
	/// <summary>
	/// Crash Dialog.
	/// </summary>
	public class CrashDialog : System.Windows.Forms.Form
	{    
        /// <summary>
        /// Construct a CrashDialog
        /// </summary>
        public CrashDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
        
        /// <summary>
        /// Rejects null, so once a report is set the stored value is a real instance.
        /// </summary>
        public void SetBugReport(FenveZa.MachineControlStudio.BugReport bugReport)
        {
            if (bugReport == null) {
				throw new ArgumentNullException("bugReport");
			}
							
			_bugReport = bugReport;
        }
        
        
        public bool Restart
        {
        	// The check box starts checked in InitializeComponent, so Restart is true unless the
        	// user clears it.
        	get { return _restartCheckBox.Checked; }
        }
        
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}
        
        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof (CrashDialog));
			this._captionLabel = new System.Windows.Forms.Label();
			this._topPanel = new System.Windows.Forms.Panel();
			this._pictureBox = new System.Windows.Forms.PictureBox();
			this._divider1 = new System.Windows.Forms.GroupBox();
			this._textLabel1 = new System.Windows.Forms.Label();
			this._dontSendButton = new System.Windows.Forms.Button();
			this._restartCheckBox = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._topPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// _captionLabel
			// 
			this._captionLabel.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this._captionLabel, "_captionLabel");
			this._captionLabel.Name = "_captionLabel";
			// 
			// _topPanel
			// 
			this._topPanel.BackColor = System.Drawing.SystemColors.Window;
			this._topPanel.Controls.Add(this._pictureBox);
			this._topPanel.Controls.Add(this._captionLabel);
			this._topPanel.Controls.Add(this._divider1);
			resources.ApplyResources(this._topPanel, "_topPanel");
			this._topPanel.Name = "_topPanel";
			// 
			// _pictureBox
			// 
			this._pictureBox.Image = global::FenveZa.MachineControlStudio.Properties.Resources.MCStudioSmall1;
			resources.ApplyResources(this._pictureBox, "_pictureBox");
			this._pictureBox.Name = "_pictureBox";
			this._pictureBox.TabStop = false;
			// 
			// _divider1
			// 
			resources.ApplyResources(this._divider1, "_divider1");
			this._divider1.Name = "_divider1";
			this._divider1.TabStop = false;
			// 
			// _textLabel1
			// 
			resources.ApplyResources(this._textLabel1, "_textLabel1");
			this._textLabel1.Name = "_textLabel1";
			// 
			// _dontSendButton
			// 
			this._dontSendButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._dontSendButton, "_dontSendButton");
			this._dontSendButton.Name = "_dontSendButton";
			// 
			// _restartCheckBox
			// 
			resources.ApplyResources(this._restartCheckBox, "_restartCheckBox");
			this._restartCheckBox.Checked = true;
			this._restartCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this._restartCheckBox.Name = "_restartCheckBox";
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// CrashDialog
			// 
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._dontSendButton;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this._restartCheckBox);
			this.Controls.Add(this._dontSendButton);
			this.Controls.Add(this._textLabel1);
			this.Controls.Add(this._topPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CrashDialog";
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this._topPanel.ResumeLayout(false);
			this._topPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
        
		#region Variables
        private FenveZa.MachineControlStudio.BugReport _bugReport;
        private System.Windows.Forms.Label _captionLabel;
        private System.Windows.Forms.Panel _topPanel;
        private System.Windows.Forms.PictureBox _pictureBox;
        private System.Windows.Forms.Label _textLabel1;
        /// <summary>
        /// This button is also the CancelButton, so Escape closes the dialog with OK as well.
        /// </summary>
        private System.Windows.Forms.Button _dontSendButton;
        private System.Windows.Forms.CheckBox _restartCheckBox;
        private System.Windows.Forms.GroupBox _divider1;
		private GroupBox groupBox1;        
        
        /// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components;
		#endregion

    }
}
