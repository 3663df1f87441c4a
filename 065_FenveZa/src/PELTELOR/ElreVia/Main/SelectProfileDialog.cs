/*
 * Lets the user pick a startup profile from the profiles the component manager lists. The
 * constructor fills the combo box and preselects the first entry, and Profile can preselect
 * another. The continue button copies the selection into Profile before the dialog closes with OK;
 * Exit closes with Cancel and leaves Profile unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Main
{
	/// <summary>
	/// Summary description for SelectProfileDialog.
	/// </summary>
	internal class SelectProfileDialog : System.Windows.Forms.Form
	{
		#region Construction

		public SelectProfileDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			string[] st = ComponentManager.Singleton.ProfileList.GetProfiles();
			foreach (string s in st) {
				_profileComboBox.Items.Add(s);
			}
			// With no profiles the combo box stays empty and unselected, and Continue then stores
			// null.
			if (st.Length != 0) {
				_profileComboBox.SelectedIndex = 0;
			}
		}
		
		#endregion
		
		#region Attributes
		
		public string Profile
		{
			get {
				return _stProfile;
			}
			
			set {
				_stProfile = value;
				
				// A null value clears the stored profile but keeps the current combo selection.
				if (_stProfile != null) {
					_profileComboBox.SelectedItem = _stProfile;
				}
			}
		}
		
		#endregion
		
		#region Private Attributes
		private string _stProfile;
		#endregion
		
		#region Overridden Methods

		protected override void Dispose( bool disposing )
		{
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectProfileDialog));
			this._profileLabel = new System.Windows.Forms.Label();
			this._profileComboBox = new System.Windows.Forms.ComboBox();
			this._pictureBox = new System.Windows.Forms.PictureBox();
			this._exitButton = new System.Windows.Forms.Button();
			this._continueButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// _profileLabel
			// 
			resources.ApplyResources(this._profileLabel, "_profileLabel");
			this._profileLabel.Name = "_profileLabel";
			// 
			// _profileComboBox
			// 
			this._profileComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._profileComboBox, "_profileComboBox");
			this._profileComboBox.Name = "_profileComboBox";
			// 
			// _pictureBox
			// 
			this._pictureBox.Image = global::FenveZa.MachineControlStudio.Properties.Resources.MCStudioSmall1;
			resources.ApplyResources(this._pictureBox, "_pictureBox");
			this._pictureBox.Name = "_pictureBox";
			this._pictureBox.TabStop = false;
			// 
			// _exitButton
			// 
			this._exitButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._exitButton, "_exitButton");
			this._exitButton.Name = "_exitButton";
			// 
			// _continueButton
			// 
			this._continueButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._continueButton, "_continueButton");
			this._continueButton.Name = "_continueButton";
			this._continueButton.Click += new System.EventHandler(this.OnContinueButtonClick);
			// 
			// SelectProfileDialog
			// 
			this.AcceptButton = this._continueButton;
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.White;
			this.CancelButton = this._exitButton;
			this.Controls.Add(this._continueButton);
			this.Controls.Add(this._exitButton);
			this.Controls.Add(this._pictureBox);
			this.Controls.Add(this._profileComboBox);
			this.Controls.Add(this._profileLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectProfileDialog";
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Private Methods

		private void OnContinueButtonClick(object sender, System.EventArgs e)
		{
			// The selection is copied back only on Continue, so after Exit Profile keeps its
			// earlier value.
			_stProfile = (string)_profileComboBox.SelectedItem;
		}
		#endregion

		#region Private Variables
		private System.Windows.Forms.Label _profileLabel;
		private System.Windows.Forms.ComboBox _profileComboBox;
		private System.Windows.Forms.PictureBox _pictureBox;
		private System.Windows.Forms.Button _exitButton;
		private System.Windows.Forms.Button _continueButton;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion
	}
}
