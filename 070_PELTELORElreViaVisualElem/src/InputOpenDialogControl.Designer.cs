using System;
using System.Windows.Forms;

using _3S.ElreVia.Controls;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.IECTextEditor;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem {
    partial class InputOpenDialogControl {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private SplitContainerDpiAware splitContainer1;
        private TreeTableView _parameterTable;
        private Label _lblUpdate3;
        private Label _lblUpdateInOut;
        private ImageList imageList1;
        private Label _lblUpdate;
        private Label _lblUpdateOutput;
        private TreeTableView _resultTable;
        private Label _lblUpdate2;
        private Panel _pnConfiguration;
        private Label _lbDialog;
        private ComboBox _cbDialog;
        private System.Collections.Generic.Dictionary<string, DialogConfiguration> _configuration = new System.Collections.Generic.Dictionary<string, DialogConfiguration>();
        private RadioButton _rbPosition;
        private RadioButton _rbCentered;
        private CheckBox _cbModal;
        private GroupBox _gbPosition;
        private Label _lbPositionX;
        private TextBox _tbPositionX;
        private Button _btPositionX;
        private Label _lbPositionY;
        private TextBox _tbPositionY;
        private Button _btPositionY;
        private ISingleLineIECTextEditor _iecTextEdPositionX;
        private ISingleLineIECTextEditor _iecTextEdPositionY;
        private int _iFocus;

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisualElem.InputOpenDialogControl));
            this.splitContainer1 = new _3S.ElreVia.Controls.Controls.SplitContainerDpiAware();
            this._parameterTable = new _3S.ElreVia.Controls.Controls.TreeTableView();
            this._lblUpdate3 = new System.Windows.Forms.Label();
            this._lblUpdateInOut = new System.Windows.Forms.Label();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this._lblUpdate = new System.Windows.Forms.Label();
            this._lblUpdateOutput = new System.Windows.Forms.Label();
            this._resultTable = new _3S.ElreVia.Controls.Controls.TreeTableView();
            this._lblUpdate2 = new System.Windows.Forms.Label();
            this._pnConfiguration = new System.Windows.Forms.Panel();
            this._lbDialog = new System.Windows.Forms.Label();
            this._cbDialog = new System.Windows.Forms.ComboBox();
            this._gbPosition = new System.Windows.Forms.GroupBox();
            this._btPositionY = new System.Windows.Forms.Button();
            this._btPositionX = new System.Windows.Forms.Button();
            this._tbPositionY = new System.Windows.Forms.TextBox();
            this._lbPositionY = new System.Windows.Forms.Label();
            this._tbPositionX = new System.Windows.Forms.TextBox();
            this._lbPositionX = new System.Windows.Forms.Label();
            this._rbPosition = new System.Windows.Forms.RadioButton();
            this._rbCentered = new System.Windows.Forms.RadioButton();
            this._cbModal = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this._pnConfiguration.SuspendLayout();
            this._gbPosition.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._parameterTable);
            // 
            // splitContainer1.Panel2
            // 
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            this.splitContainer1.Panel2.Controls.Add(this._lblUpdate3);
            this.splitContainer1.Panel2.Controls.Add(this._lblUpdateInOut);
            this.splitContainer1.Panel2.Controls.Add(this._lblUpdate);
            this.splitContainer1.Panel2.Controls.Add(this._lblUpdateOutput);
            this.splitContainer1.Panel2.Controls.Add(this._resultTable);
            this.splitContainer1.Panel2.Controls.Add(this._lblUpdate2);
            // 
            // _parameterTable
            // 
            this._parameterTable.AllowColumnReorder = false;
            resources.ApplyResources(this._parameterTable, "_parameterTable");
            this._parameterTable.AutoRestoreSelection = false;
            this._parameterTable.BackColor = System.Drawing.SystemColors.Window;
            this._parameterTable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._parameterTable.DoNotShrinkColumnsAutomatically = false;
            this._parameterTable.ForceFocusOnClick = false;
            this._parameterTable.GridLines = true;
            this._parameterTable.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._parameterTable.HideSelection = false;
            this._parameterTable.ImmediateEdit = false;
            this._parameterTable.Indent = 20;
            this._parameterTable.KeepColumnWidthsAdjusted = true;
            this._parameterTable.Model = null;
            this._parameterTable.MultiSelect = true;
            this._parameterTable.Name = "_parameterTable";
            this._parameterTable.NoSearchStrings = false;
            this._parameterTable.OnlyWhenFocused = false;
            this._parameterTable.OpenEditOnDblClk = true;
            this._parameterTable.ReadOnly = false;
            this._parameterTable.Scrollable = true;
            this._parameterTable.ShowLines = false;
            this._parameterTable.ShowPlusMinus = false;
            this._parameterTable.ShowRootLines = false;
            this._parameterTable.ToggleOnDblClk = false;
            this._parameterTable.BeforeEdit += new TreeTableViewEditEventHandler(this._parameterTable_BeforeEdit);
            this._parameterTable.AfterEditAccepted += new TreeTableViewEditEventHandler(this._parameterTable_AfterEditAccepted);
            // 
            // _lblUpdate3
            // 
            resources.ApplyResources(this._lblUpdate3, "_lblUpdate3");
            this._lblUpdate3.Name = "_lblUpdate3";
            // 
            // _lblUpdateInOut
            // 
            resources.ApplyResources(this._lblUpdateInOut, "_lblUpdateInOut");
            this._lblUpdateInOut.ImageList = this.imageList1;
            this._lblUpdateInOut.Name = "_lblUpdateInOut";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.Tag = "0";
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "VarInOutDialog.ico");
            this.imageList1.Images.SetKeyName(1, "VarOutputSmall.ico");
            // 
            // _lblUpdate
            // 
            resources.ApplyResources(this._lblUpdate, "_lblUpdate");
            this._lblUpdate.Name = "_lblUpdate";
            // 
            // _lblUpdateOutput
            // 
            resources.ApplyResources(this._lblUpdateOutput, "_lblUpdateOutput");
            this._lblUpdateOutput.ImageList = this.imageList1;
            this._lblUpdateOutput.Name = "_lblUpdateOutput";
            // 
            // _resultTable
            // 
            this._resultTable.AllowColumnReorder = false;
            resources.ApplyResources(this._resultTable, "_resultTable");
            this._resultTable.AutoRestoreSelection = false;
            this._resultTable.BackColor = System.Drawing.SystemColors.Window;
            this._resultTable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._resultTable.DoNotShrinkColumnsAutomatically = false;
            this._resultTable.ForceFocusOnClick = false;
            this._resultTable.GridLines = true;
            this._resultTable.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._resultTable.HideSelection = false;
            this._resultTable.ImmediateEdit = false;
            this._resultTable.Indent = 20;
            this._resultTable.KeepColumnWidthsAdjusted = false;
            this._resultTable.Model = null;
            this._resultTable.MultiSelect = true;
            this._resultTable.Name = "_resultTable";
            this._resultTable.NoSearchStrings = false;
            this._resultTable.OnlyWhenFocused = false;
            this._resultTable.OpenEditOnDblClk = false;
            this._resultTable.ReadOnly = false;
            this._resultTable.Scrollable = true;
            this._resultTable.ShowLines = false;
            this._resultTable.ShowPlusMinus = false;
            this._resultTable.ShowRootLines = false;
            this._resultTable.ToggleOnDblClk = false;
            // 
            // _lblUpdate2
            // 
            resources.ApplyResources(this._lblUpdate2, "_lblUpdate2");
            this._lblUpdate2.Name = "_lblUpdate2";
            // 
            // _pnConfiguration
            // 
            resources.ApplyResources(this._pnConfiguration, "_pnConfiguration");
            this._pnConfiguration.Controls.Add(this.splitContainer1);
            this._pnConfiguration.Controls.Add(this._lbDialog);
            this._pnConfiguration.Controls.Add(this._cbDialog);
            this._pnConfiguration.Name = "_pnConfiguration";
            // 
            // _lbDialog
            // 
            resources.ApplyResources(this._lbDialog, "_lbDialog");
            this._lbDialog.Name = "_lbDialog";
            // 
            // _cbDialog
            // 
            resources.ApplyResources(this._cbDialog, "_cbDialog");
            this._cbDialog.FormattingEnabled = true;
            this._cbDialog.Name = "_cbDialog";
            this._cbDialog.SelectedIndexChanged += new System.EventHandler(this._cbDialog_SelectedIndexChanged);
            // 
            // _gbPosition
            // 
            resources.ApplyResources(this._gbPosition, "_gbPosition");
            this._gbPosition.Controls.Add(this._btPositionY);
            this._gbPosition.Controls.Add(this._btPositionX);
            this._gbPosition.Controls.Add(this._tbPositionY);
            this._gbPosition.Controls.Add(this._lbPositionY);
            this._gbPosition.Controls.Add(this._tbPositionX);
            this._gbPosition.Controls.Add(this._lbPositionX);
            this._gbPosition.Controls.Add(this._rbPosition);
            this._gbPosition.Controls.Add(this._rbCentered);
            this._gbPosition.Name = "_gbPosition";
            this._gbPosition.TabStop = false;
            // 
            // _btPositionY
            // 
            resources.ApplyResources(this._btPositionY, "_btPositionY");
            this._btPositionY.Name = "_btPositionY";
            this._btPositionY.UseVisualStyleBackColor = true;
            // 
            // _btPositionX
            // 
            resources.ApplyResources(this._btPositionX, "_btPositionX");
            this._btPositionX.Name = "_btPositionX";
            this._btPositionX.UseVisualStyleBackColor = true;
            // 
            // _tbPositionY
            // 
            resources.ApplyResources(this._tbPositionY, "_tbPositionY");
            this._tbPositionY.Name = "_tbPositionY";
            // 
            // _lbPositionY
            // 
            resources.ApplyResources(this._lbPositionY, "_lbPositionY");
            this._lbPositionY.Name = "_lbPositionY";
            // 
            // _tbPositionX
            // 
            resources.ApplyResources(this._tbPositionX, "_tbPositionX");
            this._tbPositionX.Name = "_tbPositionX";
            // 
            // _lbPositionX
            // 
            resources.ApplyResources(this._lbPositionX, "_lbPositionX");
            this._lbPositionX.Name = "_lbPositionX";
            // 
            // _rbPosition
            // 
            resources.ApplyResources(this._rbPosition, "_rbPosition");
            this._rbPosition.Name = "_rbPosition";
            this._rbPosition.TabStop = true;
            this._rbPosition.UseVisualStyleBackColor = true;
            this._rbPosition.CheckedChanged += new System.EventHandler(this._rbPosition_CheckedChanged);
            // 
            // _rbCentered
            // 
            resources.ApplyResources(this._rbCentered, "_rbCentered");
            this._rbCentered.Name = "_rbCentered";
            this._rbCentered.TabStop = true;
            this._rbCentered.UseVisualStyleBackColor = true;
            this._rbCentered.CheckedChanged += new System.EventHandler(this._rbCentered_CheckedChanged);
            // 
            // _cbModal
            // 
            resources.ApplyResources(this._cbModal, "_cbModal");
            this._cbModal.Name = "_cbModal";
            this._cbModal.UseVisualStyleBackColor = true;
            // 
            // InputOpenDialogControl
            // 
            this.Controls.Add(this._cbModal);
            this.Controls.Add(this._gbPosition);
            this.Controls.Add(this._pnConfiguration);
            this.Name = "InputOpenDialogControl";
            resources.ApplyResources(this, "$this");
            this.SizeChanged += new System.EventHandler(this.InputOpenDialogControl_SizeChanged);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this._pnConfiguration.ResumeLayout(false);
            this._pnConfiguration.PerformLayout();
            this._gbPosition.ResumeLayout(false);
            this._gbPosition.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
