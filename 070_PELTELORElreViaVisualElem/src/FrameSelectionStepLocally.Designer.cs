using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem 
{
	partial class FrameSelectionStepLocally 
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameSelectionStepLocally));
			this.label1 = new System.Windows.Forms.Label();
			this._tvFrames = new _3S.ElreVia.Controls.Controls.TreeViewEx();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._rbLast = new System.Windows.Forms.RadioButton();
			this._rbFirst = new System.Windows.Forms.RadioButton();
			this._rbNext = new System.Windows.Forms.RadioButton();
			this._rbPrev = new System.Windows.Forms.RadioButton();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _tvFrames
			// 
			this._tvFrames.AnchorNode = null;
			this._tvFrames.CaretNode = null;
			this._tvFrames.HideSelection = false;
			resources.ApplyResources(this._tvFrames, "_tvFrames");
			this._tvFrames.Name = "_tvFrames";
			this._tvFrames.PathSeparator = ".";
			this._tvFrames.SelectedNodes = new System.Windows.Forms.TreeNode[0];
			this._tvFrames.SelectionChanged += new System.EventHandler(this.onTableViewSelectionChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this._rbLast);
			this.groupBox1.Controls.Add(this._rbFirst);
			this.groupBox1.Controls.Add(this._rbNext);
			this.groupBox1.Controls.Add(this._rbPrev);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// _rbLast
			// 
			resources.ApplyResources(this._rbLast, "_rbLast");
			this._rbLast.Name = "_rbLast";
			this._rbLast.CheckedChanged += new System.EventHandler(this.onActionCheckedChanged);
			// 
			// _rbFirst
			// 
			resources.ApplyResources(this._rbFirst, "_rbFirst");
			this._rbFirst.Name = "_rbFirst";
			this._rbFirst.CheckedChanged += new System.EventHandler(this.onActionCheckedChanged);
			// 
			// _rbNext
			// 
			resources.ApplyResources(this._rbNext, "_rbNext");
			this._rbNext.Name = "_rbNext";
			this._rbNext.CheckedChanged += new System.EventHandler(this.onActionCheckedChanged);
			// 
			// _rbPrev
			// 
			this._rbPrev.Checked = true;
			resources.ApplyResources(this._rbPrev, "_rbPrev");
			this._rbPrev.Name = "_rbPrev";
			this._rbPrev.TabStop = true;
			this._rbPrev.CheckedChanged += new System.EventHandler(this.onActionCheckedChanged);
			// 
			// FrameSelectionStepLocally
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this._tvFrames);
			this.Controls.Add(this.label1);
			resources.ApplyResources(this, "$this");
			this.Name = "FrameSelectionStepLocally";
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private System.Windows.Forms.Label label1;
		private _3S.ElreVia.Controls.Controls.TreeViewEx _tvFrames;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton _rbLast;
		private System.Windows.Forms.RadioButton _rbFirst;
		private System.Windows.Forms.RadioButton _rbNext;
		private System.Windows.Forms.RadioButton _rbPrev;
	}
}
