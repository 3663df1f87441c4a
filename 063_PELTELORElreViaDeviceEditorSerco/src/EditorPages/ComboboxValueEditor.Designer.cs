namespace PELTELOR.ElreVia.DeviceEditorSercos3.EditorPages
{
	partial class ComboboxValueEditor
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComboboxValueEditor));
			this._btOk = new System.Windows.Forms.Button();
			this._btCancel = new System.Windows.Forms.Button();
			this._cbxValue = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this._numValue = new System.Windows.Forms.NumericUpDown();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this._numValue)).BeginInit();
			this.SuspendLayout();
			// 
			// _btOk
			// 
			resources.ApplyResources(this._btOk, "_btOk");
			this._btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btOk.Name = "_btOk";
			this._btOk.UseVisualStyleBackColor = true;
			this._btOk.Click += new System.EventHandler(this._btOk_Click);
			// 
			// _btCancel
			// 
			resources.ApplyResources(this._btCancel, "_btCancel");
			this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btCancel.Name = "_btCancel";
			this._btCancel.UseVisualStyleBackColor = true;
			this._btCancel.Click += new System.EventHandler(this._btCancel_Click);
			// 
			// _cbxValue
			// 
			resources.ApplyResources(this._cbxValue, "_cbxValue");
			this._cbxValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbxValue.FormattingEnabled = true;
			this._cbxValue.Name = "_cbxValue";
			this._cbxValue.SelectedIndexChanged += new System.EventHandler(this._cbxValue_SelectedIndexChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _numValue
			// 
			resources.ApplyResources(this._numValue, "_numValue");
			this._numValue.Name = "_numValue";
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panel1.Cursor = System.Windows.Forms.Cursors.SizeAll;
			this.panel1.Name = "panel1";
			this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelTitleBar_MouseDown);
			this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelTitleBar_MouseMove);
			this.panel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelTitleBar_MouseUp);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// ComboboxValueEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.label2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this._numValue);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._cbxValue);
			this.Controls.Add(this._btCancel);
			this.Controls.Add(this._btOk);
			this.MinimumSize = new System.Drawing.Size(200, 140);
			this.Name = "ComboboxValueEditor";
			this.Load += new System.EventHandler(this.ComboboxValueEditor_Load);
			((System.ComponentModel.ISupportInitialize)(this._numValue)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
