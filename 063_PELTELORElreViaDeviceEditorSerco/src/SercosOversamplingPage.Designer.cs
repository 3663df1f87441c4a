namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    partial class SercosOversamplingPage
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SercosOversamplingPage));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._lblRequiredCycleTime = new System.Windows.Forms.Label();
            this._ovsDomains = new _3S.ElreVia.Controls.Controls.TreeTableView();
            this._lblSignalNbr = new System.Windows.Forms.Label();
            this._btSelectNone = new System.Windows.Forms.Button();
            this._btSelectAll = new System.Windows.Forms.Button();
            this._ckbSymbolic = new System.Windows.Forms.CheckBox();
            this._ovsSignals = new _3S.ElreVia.Controls.Controls.TreeTableView();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
            this.splitContainer1.Panel1.Controls.Add(this._lblRequiredCycleTime);
            this.splitContainer1.Panel1.Controls.Add(this._ovsDomains);
            // 
            // splitContainer1.Panel2
            // 
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            this.splitContainer1.Panel2.Controls.Add(this._lblSignalNbr);
            this.splitContainer1.Panel2.Controls.Add(this._btSelectNone);
            this.splitContainer1.Panel2.Controls.Add(this._btSelectAll);
            this.splitContainer1.Panel2.Controls.Add(this._ckbSymbolic);
            this.splitContainer1.Panel2.Controls.Add(this._ovsSignals);
            // 
            // _lblRequiredCycleTime
            // 
            resources.ApplyResources(this._lblRequiredCycleTime, "_lblRequiredCycleTime");
            this._lblRequiredCycleTime.Name = "_lblRequiredCycleTime";
            // 
            // _ovsDomains
            // 
            this._ovsDomains.AllowColumnReorder = false;
            resources.ApplyResources(this._ovsDomains, "_ovsDomains");
            this._ovsDomains.AutoRestoreSelection = false;
            this._ovsDomains.BackColor = System.Drawing.SystemColors.Window;
            this._ovsDomains.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ovsDomains.DoNotShrinkColumnsAutomatically = false;
            this._ovsDomains.ForceFocusOnClick = false;
            this._ovsDomains.GridLines = false;
            this._ovsDomains.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._ovsDomains.ImmediateEdit = true;
            this._ovsDomains.Indent = 20;
            this._ovsDomains.KeepColumnWidthsAdjusted = false;
            this._ovsDomains.Model = null;
            this._ovsDomains.MultiSelect = false;
            this._ovsDomains.Name = "_ovsDomains";
            this._ovsDomains.NoSearchStrings = false;
            this._ovsDomains.OnlyWhenFocused = false;
            this._ovsDomains.OpenEditOnDblClk = true;
            this._ovsDomains.ReadOnly = false;
            this._ovsDomains.Scrollable = true;
            this._ovsDomains.ShowLines = false;
            this._ovsDomains.ShowPlusMinus = false;
            this._ovsDomains.ShowRootLines = false;
            this._ovsDomains.ToggleOnDblClk = false;
            this._ovsDomains.AfterEdit += new _3S.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this._ovsDomains_AfterEdit);
            this._ovsDomains.AfterEditAccepted += new _3S.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this._ovsDomains_AfterEditAccepted);
            this._ovsDomains.SelectionChanged += new System.EventHandler(this._ovsDomains_SelectionChanged);
            // 
            // _lblSignalNbr
            // 
            resources.ApplyResources(this._lblSignalNbr, "_lblSignalNbr");
            this._lblSignalNbr.Name = "_lblSignalNbr";
            // 
            // _btSelectNone
            // 
            resources.ApplyResources(this._btSelectNone, "_btSelectNone");
            this._btSelectNone.Name = "_btSelectNone";
            this._btSelectNone.UseVisualStyleBackColor = true;
            this._btSelectNone.Click += new System.EventHandler(this._btSelectNone_Click);
            // 
            // _btSelectAll
            // 
            resources.ApplyResources(this._btSelectAll, "_btSelectAll");
            this._btSelectAll.Name = "_btSelectAll";
            this._btSelectAll.UseVisualStyleBackColor = true;
            this._btSelectAll.Click += new System.EventHandler(this._btSelectAll_Click);
            // 
            // _ckbSymbolic
            // 
            resources.ApplyResources(this._ckbSymbolic, "_ckbSymbolic");
            this._ckbSymbolic.Checked = true;
            this._ckbSymbolic.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ckbSymbolic.Name = "_ckbSymbolic";
            this._ckbSymbolic.UseVisualStyleBackColor = true;
            this._ckbSymbolic.CheckedChanged += new System.EventHandler(this._ckbSymbolic_CheckedChanged);
            // 
            // _ovsSignals
            // 
            this._ovsSignals.AllowColumnReorder = false;
            resources.ApplyResources(this._ovsSignals, "_ovsSignals");
            this._ovsSignals.AutoRestoreSelection = false;
            this._ovsSignals.BackColor = System.Drawing.SystemColors.Window;
            this._ovsSignals.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ovsSignals.DoNotShrinkColumnsAutomatically = false;
            this._ovsSignals.ForceFocusOnClick = false;
            this._ovsSignals.GridLines = false;
            this._ovsSignals.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._ovsSignals.ImmediateEdit = true;
            this._ovsSignals.Indent = 20;
            this._ovsSignals.KeepColumnWidthsAdjusted = false;
            this._ovsSignals.Model = null;
            this._ovsSignals.MultiSelect = false;
            this._ovsSignals.Name = "_ovsSignals";
            this._ovsSignals.NoSearchStrings = false;
            this._ovsSignals.OnlyWhenFocused = false;
            this._ovsSignals.OpenEditOnDblClk = true;
            this._ovsSignals.ReadOnly = false;
            this._ovsSignals.Scrollable = true;
            this._ovsSignals.ShowLines = false;
            this._ovsSignals.ShowPlusMinus = false;
            this._ovsSignals.ShowRootLines = false;
            this._ovsSignals.ToggleOnDblClk = false;
            this._ovsSignals.AfterEditAccepted += new _3S.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this._ovsSignals_AfterEditAccepted);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.splitContainer1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // SercosOversamplingPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel1);
            this.Name = "SercosOversamplingPage";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SercosOversamplingPage_Paint);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private _3S.ElreVia.Controls.Controls.TreeTableView _ovsDomains;
        private System.Windows.Forms.Label _lblSignalNbr;
        private System.Windows.Forms.Button _btSelectNone;
        private System.Windows.Forms.Button _btSelectAll;
        private System.Windows.Forms.CheckBox _ckbSymbolic;
        private _3S.ElreVia.Controls.Controls.TreeTableView _ovsSignals;
        private System.Windows.Forms.Label _lblRequiredCycleTime;
        private System.Windows.Forms.Panel panel1;
    }
}
