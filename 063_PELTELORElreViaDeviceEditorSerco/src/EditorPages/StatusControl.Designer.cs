namespace PELTELOR.ElreVia.DeviceEditorSercos3.EditorPages
{
	partial class StatusControl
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
			if (disposing && (components != null)) {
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StatusControl));
			this._btnRead = new System.Windows.Forms.Button();
			this._tbStatuscode = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _btnRead
			// 
			this._btnRead.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this._btnRead.FlatAppearance.BorderColor = System.Drawing.SystemColors.ControlDark;
			this._btnRead.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGreen;
			this._btnRead.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightGreen;
			resources.ApplyResources(this._btnRead, "_btnRead");
			this._btnRead.Name = "_btnRead";
			this._btnRead.UseVisualStyleBackColor = false;
			this._btnRead.Click += new System.EventHandler(this._btnRead_Click);
			// 
			// _tbStatuscode
			// 
			resources.ApplyResources(this._tbStatuscode, "_tbStatuscode");
			this._tbStatuscode.Name = "_tbStatuscode";
			this._tbStatuscode.ReadOnly = true;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// StatusControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label1);
			this.Controls.Add(this._tbStatuscode);
			this.Controls.Add(this._btnRead);
			this.Name = "StatusControl";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		public System.Windows.Forms.Button _btnRead;
		private System.Windows.Forms.TextBox _tbStatuscode;
		private System.Windows.Forms.Label label1;
		#endregion
	}
}
