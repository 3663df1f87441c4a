namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	partial class SercosModuleRealTimeDrive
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SercosModuleRealTimeDrive));
            this._btAddInput = new System.Windows.Forms.Button();
            this._btDeleteInput = new System.Windows.Forms.Button();
            this._btEditInput = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._multicheckInputs = new PELTELOR.ElreVia.DeviceEditorSercos3.MultiCheckedListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader3 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.label2 = new System.Windows.Forms.Label();
            this._btDeleteOutput = new System.Windows.Forms.Button();
            this._multicheckOutputs = new PELTELOR.ElreVia.DeviceEditorSercos3.MultiCheckedListView();
            this.columnheaderName = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnheaderDatatype = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnheaderIDN = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this._btEditOutput = new System.Windows.Forms.Button();
            this._btAddOutput = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _btAddInput
            // 
            resources.ApplyResources(this._btAddInput, "_btAddInput");
            this._btAddInput.Name = "_btAddInput";
            this._btAddInput.UseVisualStyleBackColor = true;
            this._btAddInput.Click += new System.EventHandler(this._btAddInput_Click);
            // 
            // _btDeleteInput
            // 
            resources.ApplyResources(this._btDeleteInput, "_btDeleteInput");
            this._btDeleteInput.Name = "_btDeleteInput";
            this._btDeleteInput.UseVisualStyleBackColor = true;
            this._btDeleteInput.Click += new System.EventHandler(this._btDeleteInput_Click);
            // 
            // _btEditInput
            // 
            resources.ApplyResources(this._btEditInput, "_btEditInput");
            this._btEditInput.Name = "_btEditInput";
            this._btEditInput.UseVisualStyleBackColor = true;
            this._btEditInput.Click += new System.EventHandler(this._btEditInput_Click);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._multicheckInputs);
            this.splitContainer1.Panel1.Controls.Add(this._btDeleteInput);
            this.splitContainer1.Panel1.Controls.Add(this._btEditInput);
            this.splitContainer1.Panel1.Controls.Add(this.label2);
            this.splitContainer1.Panel1.Controls.Add(this._btAddInput);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this._btDeleteOutput);
            this.splitContainer1.Panel2.Controls.Add(this._multicheckOutputs);
            this.splitContainer1.Panel2.Controls.Add(this._btEditOutput);
            this.splitContainer1.Panel2.Controls.Add(this._btAddOutput);
            this.splitContainer1.Panel2.Controls.Add(this.label1);
            // 
            // _multicheckInputs
            // 
            resources.ApplyResources(this._multicheckInputs, "_multicheckInputs");
            this._multicheckInputs.CheckOnClick = true;
            this._multicheckInputs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this._multicheckInputs.FullRowSelect = true;
            this._multicheckInputs.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._multicheckInputs.Name = "_multicheckInputs";
            this._multicheckInputs.OwnerDraw = true;
            this._multicheckInputs.ReadOnly = false;
            this._multicheckInputs.UseCompatibleStateImageBehavior = false;
            this._multicheckInputs.View = System.Windows.Forms.View.Details;
            this._multicheckInputs.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this._multicheckInputs_ItemCheck);
            this._multicheckInputs.SelectedIndexChanged += new System.EventHandler(this._multicheckInputs_SelectedIndexChanged);
            this._multicheckInputs.DoubleClick += new System.EventHandler(this._multicheckInputs_DoubleClick);
            this._multicheckInputs.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._multicheckInputs_KeyPress);
            this._multicheckInputs.KeyUp += new System.Windows.Forms.KeyEventHandler(this._multicheckInputs_KeyUp);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _btDeleteOutput
            // 
            resources.ApplyResources(this._btDeleteOutput, "_btDeleteOutput");
            this._btDeleteOutput.Name = "_btDeleteOutput";
            this._btDeleteOutput.UseVisualStyleBackColor = true;
            this._btDeleteOutput.Click += new System.EventHandler(this._btDeleteOutput_Click);
            // 
            // _multicheckOutputs
            // 
            resources.ApplyResources(this._multicheckOutputs, "_multicheckOutputs");
            this._multicheckOutputs.CheckOnClick = true;
            this._multicheckOutputs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnheaderName,
            this.columnheaderDatatype,
            this.columnheaderIDN});
            this._multicheckOutputs.FullRowSelect = true;
            this._multicheckOutputs.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._multicheckOutputs.Name = "_multicheckOutputs";
            this._multicheckOutputs.OwnerDraw = true;
            this._multicheckOutputs.ReadOnly = false;
            this._multicheckOutputs.UseCompatibleStateImageBehavior = false;
            this._multicheckOutputs.View = System.Windows.Forms.View.Details;
            this._multicheckOutputs.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this._multicheckOutputs_ItemCheck);
            this._multicheckOutputs.SelectedIndexChanged += new System.EventHandler(this._multicheckOutputs_SelectedIndexChanged);
            this._multicheckOutputs.DoubleClick += new System.EventHandler(this._multicheckOutputs_DoubleClick);
            this._multicheckOutputs.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._multicheckOutputs_KeyPress);
            this._multicheckOutputs.KeyUp += new System.Windows.Forms.KeyEventHandler(this._multicheckOutputs_KeyUp);
            // 
            // columnheaderName
            // 
            resources.ApplyResources(this.columnheaderName, "columnheaderName");
            // 
            // columnheaderDatatype
            // 
            resources.ApplyResources(this.columnheaderDatatype, "columnheaderDatatype");
            // 
            // columnheaderIDN
            // 
            resources.ApplyResources(this.columnheaderIDN, "columnheaderIDN");
            // 
            // _btEditOutput
            // 
            resources.ApplyResources(this._btEditOutput, "_btEditOutput");
            this._btEditOutput.Name = "_btEditOutput";
            this._btEditOutput.UseVisualStyleBackColor = true;
            this._btEditOutput.Click += new System.EventHandler(this._btEditOutput_Click);
            // 
            // _btAddOutput
            // 
            resources.ApplyResources(this._btAddOutput, "_btAddOutput");
            this._btAddOutput.Name = "_btAddOutput";
            this._btAddOutput.UseVisualStyleBackColor = true;
            this._btAddOutput.Click += new System.EventHandler(this._btAddOutput_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // SercosModuleRealTimeDrive
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "SercosModuleRealTimeDrive";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SercosModuleRealTimeDrive_Paint);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
		}

		#endregion

        private System.Windows.Forms.Button _btAddInput;
        private System.Windows.Forms.Button _btDeleteInput;
        private System.Windows.Forms.Button _btEditInput;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private MultiCheckedListView _multicheckOutputs;
        private System.Windows.Forms.ColumnHeader columnheaderIDN;
        private System.Windows.Forms.ColumnHeader columnheaderName;
        private System.Windows.Forms.ColumnHeader columnheaderDatatype;
        private MultiCheckedListView _multicheckInputs;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.Button _btDeleteOutput;
        private System.Windows.Forms.Button _btEditOutput;
        private System.Windows.Forms.Button _btAddOutput;
    }
}
