namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    partial class SignalEditorPage
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignalEditorPage));
            this._btAddPG = new System.Windows.Forms.Button();
            this._btDelete = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._PGList = new _3S.ElreVia.Controls.Controls.TreeTableView();
            this._btAddSignal = new System.Windows.Forms.Button();
            this._propertyGrid = new PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper.RPropertyGrid();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _btAddPG
            // 
            resources.ApplyResources(this._btAddPG, "_btAddPG");
            this._btAddPG.Name = "_btAddPG";
            this._btAddPG.UseVisualStyleBackColor = true;
            this._btAddPG.Click += new System.EventHandler(this._btAddPG_Click);
            // 
            // _btDelete
            // 
            resources.ApplyResources(this._btDelete, "_btDelete");
            this._btDelete.Name = "_btDelete";
            this._btDelete.UseVisualStyleBackColor = true;
            this._btDelete.Click += new System.EventHandler(this._btDelete_Click);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._PGList);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this._propertyGrid);
            // 
            // _PGList
            // 
            this._PGList.AllowColumnReorder = false;
            resources.ApplyResources(this._PGList, "_PGList");
            this._PGList.AutoRestoreSelection = true;
            this._PGList.BackColor = System.Drawing.SystemColors.Window;
            this._PGList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._PGList.DoNotShrinkColumnsAutomatically = true;
            this._PGList.ForceFocusOnClick = false;
            this._PGList.GridLines = false;
            this._PGList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._PGList.ImmediateEdit = true;
            this._PGList.Indent = 20;
            this._PGList.KeepColumnWidthsAdjusted = true;
            this._PGList.Model = null;
            this._PGList.MultiSelect = true;
            this._PGList.Name = "_PGList";
            this._PGList.NoSearchStrings = false;
            this._PGList.OnlyWhenFocused = false;
            this._PGList.OpenEditOnDblClk = false;
            this._PGList.ReadOnly = false;
            this._PGList.Scrollable = true;
            this._PGList.ShowLines = false;
            this._PGList.ShowPlusMinus = true;
            this._PGList.ShowRootLines = true;
            this._PGList.ToggleOnDblClk = false;
            this._PGList.SelectionChanged += new System.EventHandler(this._PGList_SelectionChanged);
            // 
            // _btAddSignal
            // 
            resources.ApplyResources(this._btAddSignal, "_btAddSignal");
            this._btAddSignal.Name = "_btAddSignal";
            this._btAddSignal.UseVisualStyleBackColor = true;
            this._btAddSignal.Click += new System.EventHandler(this._btAddSignal_Click);
            // 
            // _propertyGrid
            // 
            resources.ApplyResources(this._propertyGrid, "_propertyGrid");
            this._propertyGrid.LineColor = System.Drawing.SystemColors.Control;
            this._propertyGrid.Name = "_propertyGrid";
            this._propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this._propertyGrid.ReadOnly = false;
            this._propertyGrid.ToolbarVisible = false;
            this._propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this._propertyGrid_PropertyValueChanged);
            // 
            // SignalEditorPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._btAddSignal);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this._btDelete);
            this.Controls.Add(this._btAddPG);
            this.Name = "SignalEditorPage";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button _btAddPG;
        private System.Windows.Forms.Button _btDelete;
        private PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper.RPropertyGrid _propertyGrid;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button _btAddSignal;
        private _3S.ElreVia.Controls.Controls.TreeTableView _PGList;
    }
}
