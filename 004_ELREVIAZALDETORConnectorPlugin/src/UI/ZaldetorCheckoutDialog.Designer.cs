namespace ELREVIA.ZALDETOR.Connector.Plugin.UI
{
    partial class ZaldetorCheckoutDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZaldetorCheckoutDialog));
            this._gbNewProject = new System.Windows.Forms.GroupBox();
            this._tlpNewProject = new System.Windows.Forms.TableLayoutPanel();
            this.label3 = new System.Windows.Forms.Label();
            this._bLocation = new System.Windows.Forms.Button();
            this._tbProjectName = new System.Windows.Forms.TextBox();
            this._cbProjectLocation = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this._gbServer = new System.Windows.Forms.GroupBox();
            this._tlpServer = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this._cbServerUrl = new System.Windows.Forms.ComboBox();
            this._categoriesButton = new System.Windows.Forms.Button();
            this._bRefresh = new System.Windows.Forms.Button();
            this._categoriesLabel = new System.Windows.Forms.Label();
            this._tlpProjectsAndCommits = new System.Windows.Forms.TableLayoutPanel();
            this._gbProjects = new System.Windows.Forms.GroupBox();
            this._tlpProjects = new System.Windows.Forms.TableLayoutPanel();
            this._noProjectsFoundLabel = new System.Windows.Forms.Label();
            this._tbSearchProject = new System.Windows.Forms.TextBox();
            this._lvProjects = new System.Windows.Forms.ListView();
            this._chProjectId = new System.Windows.Forms.ColumnHeader();
            this._chProjectName = new System.Windows.Forms.ColumnHeader();
            this._gbCommits = new System.Windows.Forms.GroupBox();
            this._tlpCommits = new System.Windows.Forms.TableLayoutPanel();
            this._tbSearchCommit = new System.Windows.Forms.TextBox();
            this._lvCommits = new System.Windows.Forms.ListView();
            this._chCommitId = new System.Windows.Forms.ColumnHeader();
            this._chProjectsModifiedAt = new System.Windows.Forms.ColumnHeader();
            this._chProjectsModifiedBy = new System.Windows.Forms.ColumnHeader();
            this._chCommitMessage = new System.Windows.Forms.ColumnHeader();
            this._flpButtons = new System.Windows.Forms.FlowLayoutPanel();
            this._bCancel = new System.Windows.Forms.Button();
            this._bOk = new System.Windows.Forms.Button();
            this._unlockLimitsButton = new System.Windows.Forms.Button();
            this._tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.groupBoxMissingCategories = new System.Windows.Forms.GroupBox();
            this.listBoxMissingCategories = new System.Windows.Forms.ListBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this._gbNewProject.SuspendLayout();
            this._tlpNewProject.SuspendLayout();
            this._gbServer.SuspendLayout();
            this._tlpServer.SuspendLayout();
            this._tlpProjectsAndCommits.SuspendLayout();
            this._gbProjects.SuspendLayout();
            this._tlpProjects.SuspendLayout();
            this._gbCommits.SuspendLayout();
            this._tlpCommits.SuspendLayout();
            this._flpButtons.SuspendLayout();
            this._tlpMain.SuspendLayout();
            this.groupBoxMissingCategories.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _gbNewProject
            // 
            resources.ApplyResources(this._gbNewProject, "_gbNewProject");
            this._gbNewProject.Controls.Add(this._tlpNewProject);
            this._gbNewProject.Name = "_gbNewProject";
            this._gbNewProject.TabStop = false;
            // 
            // _tlpNewProject
            // 
            resources.ApplyResources(this._tlpNewProject, "_tlpNewProject");
            this._tlpNewProject.Controls.Add(this.label3, 0, 1);
            this._tlpNewProject.Controls.Add(this._bLocation, 2, 1);
            this._tlpNewProject.Controls.Add(this._tbProjectName, 1, 0);
            this._tlpNewProject.Controls.Add(this._cbProjectLocation, 1, 1);
            this._tlpNewProject.Controls.Add(this.label2, 0, 0);
            this._tlpNewProject.Name = "_tlpNewProject";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _bLocation
            // 
            resources.ApplyResources(this._bLocation, "_bLocation");
            this._bLocation.Name = "_bLocation";
            this._bLocation.UseVisualStyleBackColor = true;
            this._bLocation.Click += new System.EventHandler(this._bLocation_Click);
            // 
            // _tbProjectName
            // 
            resources.ApplyResources(this._tbProjectName, "_tbProjectName");
            this._errorProvider.SetIconPadding(this._tbProjectName, ((int)(resources.GetObject("_tbProjectName.IconPadding"))));
            this._tbProjectName.Name = "_tbProjectName";
            this._tbProjectName.TextChanged += new System.EventHandler(this._tbProjectName_TextChanged);
            // 
            // _cbProjectLocation
            // 
            this._cbProjectLocation.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this._cbProjectLocation.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            resources.ApplyResources(this._cbProjectLocation, "_cbProjectLocation");
            this._cbProjectLocation.FormattingEnabled = true;
            this._errorProvider.SetIconPadding(this._cbProjectLocation, ((int)(resources.GetObject("_cbProjectLocation.IconPadding"))));
            this._cbProjectLocation.Name = "_cbProjectLocation";
            this._cbProjectLocation.TextChanged += new System.EventHandler(this._cbProjectLocation_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _gbServer
            // 
            resources.ApplyResources(this._gbServer, "_gbServer");
            this._gbServer.Controls.Add(this._tlpServer);
            this._gbServer.Name = "_gbServer";
            this._gbServer.TabStop = false;
            // 
            // _tlpServer
            // 
            resources.ApplyResources(this._tlpServer, "_tlpServer");
            this._tlpServer.Controls.Add(this.label1, 0, 0);
            this._tlpServer.Controls.Add(this._cbServerUrl, 1, 0);
            this._tlpServer.Controls.Add(this._categoriesButton, 0, 2);
            this._tlpServer.Controls.Add(this._bRefresh, 2, 0);
            this._tlpServer.Controls.Add(this._categoriesLabel, 1, 2);
            this._tlpServer.Controls.Add(this._tlpProjectsAndCommits, 0, 1);
            this._tlpServer.Name = "_tlpServer";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _cbServerUrl
            // 
            resources.ApplyResources(this._cbServerUrl, "_cbServerUrl");
            this._cbServerUrl.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this._cbServerUrl.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this._cbServerUrl.FormattingEnabled = true;
            this._errorProvider.SetIconPadding(this._cbServerUrl, ((int)(resources.GetObject("_cbServerUrl.IconPadding"))));
            this._cbServerUrl.Name = "_cbServerUrl";
            this._cbServerUrl.TextChanged += new System.EventHandler(this._cbServerUrl_TextChanged);
            // 
            // _categoriesButton
            // 
            resources.ApplyResources(this._categoriesButton, "_categoriesButton");
            this._categoriesButton.Name = "_categoriesButton";
            this._categoriesButton.UseVisualStyleBackColor = true;
            this._categoriesButton.Click += new System.EventHandler(this._categoriesButton_Click);
            // 
            // _bRefresh
            // 
            resources.ApplyResources(this._bRefresh, "_bRefresh");
            this._bRefresh.Name = "_bRefresh";
            this._bRefresh.UseVisualStyleBackColor = true;
            this._bRefresh.Click += new System.EventHandler(this._bRefresh_Click);
            // 
            // _categoriesLabel
            // 
            resources.ApplyResources(this._categoriesLabel, "_categoriesLabel");
            this._tlpServer.SetColumnSpan(this._categoriesLabel, 2);
            this._categoriesLabel.Name = "_categoriesLabel";
            // 
            // _tlpProjectsAndCommits
            // 
            resources.ApplyResources(this._tlpProjectsAndCommits, "_tlpProjectsAndCommits");
            this._tlpServer.SetColumnSpan(this._tlpProjectsAndCommits, 3);
            this._tlpProjectsAndCommits.Controls.Add(this._gbProjects, 0, 0);
            this._tlpProjectsAndCommits.Controls.Add(this._gbCommits, 1, 0);
            this._tlpProjectsAndCommits.Name = "_tlpProjectsAndCommits";
            // 
            // _gbProjects
            // 
            resources.ApplyResources(this._gbProjects, "_gbProjects");
            this._gbProjects.Controls.Add(this._tlpProjects);
            this._gbProjects.Name = "_gbProjects";
            this._gbProjects.TabStop = false;
            // 
            // _tlpProjects
            // 
            resources.ApplyResources(this._tlpProjects, "_tlpProjects");
            this._tlpProjects.Controls.Add(this._noProjectsFoundLabel, 0, 0);
            this._tlpProjects.Controls.Add(this._tbSearchProject, 0, 1);
            this._tlpProjects.Controls.Add(this._lvProjects, 0, 2);
            this._tlpProjects.Name = "_tlpProjects";
            // 
            // _noProjectsFoundLabel
            // 
            resources.ApplyResources(this._noProjectsFoundLabel, "_noProjectsFoundLabel");
            this._noProjectsFoundLabel.Name = "_noProjectsFoundLabel";
            // 
            // _tbSearchProject
            // 
            resources.ApplyResources(this._tbSearchProject, "_tbSearchProject");
            this._tbSearchProject.Name = "_tbSearchProject";
            // 
            // _lvProjects
            // 
            this._lvProjects.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this._lvProjects.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._chProjectId,
            this._chProjectName});
            resources.ApplyResources(this._lvProjects, "_lvProjects");
            this._lvProjects.FullRowSelect = true;
            this._lvProjects.HideSelection = false;
            this._errorProvider.SetIconAlignment(this._lvProjects, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lvProjects.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._lvProjects, ((int)(resources.GetObject("_lvProjects.IconPadding"))));
            this._lvProjects.Name = "_lvProjects";
            this._lvProjects.UseCompatibleStateImageBehavior = false;
            this._lvProjects.View = System.Windows.Forms.View.Details;
            this._lvProjects.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this._lvProjects_ColumnClick);
            this._lvProjects.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this._lvProjects_ItemSelectionChanged);
            this._lvProjects.SelectedIndexChanged += new System.EventHandler(this._lvProjects_SelectedIndexChanged);
            // 
            // _chProjectId
            // 
            resources.ApplyResources(this._chProjectId, "_chProjectId");
            // 
            // _chProjectName
            // 
            resources.ApplyResources(this._chProjectName, "_chProjectName");
            // 
            // _gbCommits
            // 
            resources.ApplyResources(this._gbCommits, "_gbCommits");
            this._tlpProjectsAndCommits.SetColumnSpan(this._gbCommits, 2);
            this._gbCommits.Controls.Add(this._tlpCommits);
            this._gbCommits.Name = "_gbCommits";
            this._gbCommits.TabStop = false;
            // 
            // _tlpCommits
            // 
            resources.ApplyResources(this._tlpCommits, "_tlpCommits");
            this._tlpCommits.Controls.Add(this._tbSearchCommit, 0, 0);
            this._tlpCommits.Controls.Add(this._lvCommits, 0, 1);
            this._tlpCommits.Name = "_tlpCommits";
            // 
            // _tbSearchCommit
            // 
            resources.ApplyResources(this._tbSearchCommit, "_tbSearchCommit");
            this._tbSearchCommit.Name = "_tbSearchCommit";
            this._tbSearchCommit.TextChanged += new System.EventHandler(this._tbSearchCommit_TextChanged);
            // 
            // _lvCommits
            // 
            this._lvCommits.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this._lvCommits.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._chCommitId,
            this._chProjectsModifiedAt,
            this._chProjectsModifiedBy,
            this._chCommitMessage});
            this._tlpCommits.SetColumnSpan(this._lvCommits, 3);
            resources.ApplyResources(this._lvCommits, "_lvCommits");
            this._lvCommits.FullRowSelect = true;
            this._lvCommits.HideSelection = false;
            this._errorProvider.SetIconAlignment(this._lvCommits, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lvCommits.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._lvCommits, ((int)(resources.GetObject("_lvCommits.IconPadding"))));
            this._lvCommits.MultiSelect = false;
            this._lvCommits.Name = "_lvCommits";
            this._lvCommits.UseCompatibleStateImageBehavior = false;
            this._lvCommits.View = System.Windows.Forms.View.Details;
            this._lvCommits.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this._lvCommits_ColumnClick);
            this._lvCommits.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this._lvCommits_ItemSelectionChanged);
            this._lvCommits.SelectedIndexChanged += new System.EventHandler(this._lvCommits_SelectedIndexChanged);
            this._lvCommits.DoubleClick += new System.EventHandler(this._lvCommits_DoubleClick);
            // 
            // _chCommitId
            // 
            resources.ApplyResources(this._chCommitId, "_chCommitId");
            // 
            // _chProjectsModifiedAt
            // 
            resources.ApplyResources(this._chProjectsModifiedAt, "_chProjectsModifiedAt");
            // 
            // _chProjectsModifiedBy
            // 
            resources.ApplyResources(this._chProjectsModifiedBy, "_chProjectsModifiedBy");
            // 
            // _chCommitMessage
            // 
            resources.ApplyResources(this._chCommitMessage, "_chCommitMessage");
            // 
            // _flpButtons
            // 
            resources.ApplyResources(this._flpButtons, "_flpButtons");
            this._flpButtons.Controls.Add(this._bCancel);
            this._flpButtons.Controls.Add(this._bOk);
            this._flpButtons.Controls.Add(this._unlockLimitsButton);
            this._flpButtons.Name = "_flpButtons";
            // 
            // _bCancel
            // 
            resources.ApplyResources(this._bCancel, "_bCancel");
            this._bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._bCancel.Name = "_bCancel";
            this._bCancel.UseVisualStyleBackColor = true;
            // 
            // _bOk
            // 
            resources.ApplyResources(this._bOk, "_bOk");
            this._bOk.Name = "_bOk";
            this._bOk.UseVisualStyleBackColor = true;
            this._bOk.Click += new System.EventHandler(this._bOk_Click);
            // 
            // _unlockLimitsButton
            // 
            resources.ApplyResources(this._unlockLimitsButton, "_unlockLimitsButton");
            this._unlockLimitsButton.Name = "_unlockLimitsButton";
            this._unlockLimitsButton.UseVisualStyleBackColor = true;
            this._unlockLimitsButton.Click += new System.EventHandler(this._unlockLimitsButton_Click);
            // 
            // _tlpMain
            // 
            resources.ApplyResources(this._tlpMain, "_tlpMain");
            this._tlpMain.Controls.Add(this._gbNewProject, 0, 0);
            this._tlpMain.Controls.Add(this._flpButtons, 0, 3);
            this._tlpMain.Controls.Add(this._gbServer, 0, 1);
            this._tlpMain.Controls.Add(this.groupBoxMissingCategories, 0, 2);
            this._tlpMain.Name = "_tlpMain";
            // 
            // groupBoxMissingCategories
            // 
            this.groupBoxMissingCategories.Controls.Add(this.listBoxMissingCategories);
            resources.ApplyResources(this.groupBoxMissingCategories, "groupBoxMissingCategories");
            this.groupBoxMissingCategories.Name = "groupBoxMissingCategories";
            this.groupBoxMissingCategories.TabStop = false;
            // 
            // listBoxMissingCategories
            // 
            resources.ApplyResources(this.listBoxMissingCategories, "listBoxMissingCategories");
            this.listBoxMissingCategories.FormattingEnabled = true;
            this._errorProvider.SetIconPadding(this.listBoxMissingCategories, ((int)(resources.GetObject("listBoxMissingCategories.IconPadding"))));
            this.listBoxMissingCategories.Name = "listBoxMissingCategories";
            this.listBoxMissingCategories.SelectionMode = System.Windows.Forms.SelectionMode.None;
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _folderBrowserDialog
            // 
            resources.ApplyResources(this._folderBrowserDialog, "_folderBrowserDialog");
            // 
            // ZaldetorCheckoutDialog
            // 
            this.AcceptButton = this._bOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._bCancel;
            this.Controls.Add(this._tlpMain);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ZaldetorCheckoutDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this._gbNewProject.ResumeLayout(false);
            this._gbNewProject.PerformLayout();
            this._tlpNewProject.ResumeLayout(false);
            this._tlpNewProject.PerformLayout();
            this._gbServer.ResumeLayout(false);
            this._gbServer.PerformLayout();
            this._tlpServer.ResumeLayout(false);
            this._tlpServer.PerformLayout();
            this._tlpProjectsAndCommits.ResumeLayout(false);
            this._tlpProjectsAndCommits.PerformLayout();
            this._gbProjects.ResumeLayout(false);
            this._gbProjects.PerformLayout();
            this._tlpProjects.ResumeLayout(false);
            this._tlpProjects.PerformLayout();
            this._gbCommits.ResumeLayout(false);
            this._gbCommits.PerformLayout();
            this._tlpCommits.ResumeLayout(false);
            this._tlpCommits.PerformLayout();
            this._flpButtons.ResumeLayout(false);
            this._flpButtons.PerformLayout();
            this._tlpMain.ResumeLayout(false);
            this._tlpMain.PerformLayout();
            this.groupBoxMissingCategories.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox _gbNewProject;
        private System.Windows.Forms.TableLayoutPanel _tlpNewProject;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button _bLocation;
        private System.Windows.Forms.TextBox _tbProjectName;
        private System.Windows.Forms.GroupBox _gbServer;
        private System.Windows.Forms.TableLayoutPanel _tlpServer;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox _cbServerUrl;
        private System.Windows.Forms.Button _bRefresh;
        private System.Windows.Forms.FlowLayoutPanel _flpButtons;
        private System.Windows.Forms.Button _bCancel;
        private System.Windows.Forms.Button _bOk;
        private System.Windows.Forms.TableLayoutPanel _tlpMain;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.ComboBox _cbProjectLocation;
        private System.Windows.Forms.FolderBrowserDialog _folderBrowserDialog;
        private System.Windows.Forms.ListView _lvCommits;
        private System.Windows.Forms.ColumnHeader _chCommitId;
        private System.Windows.Forms.ColumnHeader _chProjectsModifiedAt;
        private System.Windows.Forms.ColumnHeader _chProjectsModifiedBy;
        private System.Windows.Forms.ColumnHeader _chCommitMessage;
        private System.Windows.Forms.Button _categoriesButton;
        private System.Windows.Forms.Label _categoriesLabel;
        private System.Windows.Forms.Button _unlockLimitsButton;
        private System.Windows.Forms.GroupBox groupBoxMissingCategories;
        private System.Windows.Forms.ListBox listBoxMissingCategories;
        private System.Windows.Forms.TableLayoutPanel _tlpProjectsAndCommits;
        private System.Windows.Forms.GroupBox _gbProjects;
        private System.Windows.Forms.TableLayoutPanel _tlpProjects;
        private System.Windows.Forms.ListView _lvProjects;
        private System.Windows.Forms.GroupBox _gbCommits;
        private System.Windows.Forms.TableLayoutPanel _tlpCommits;
        private System.Windows.Forms.Label _noProjectsFoundLabel;
        private System.Windows.Forms.TextBox _tbSearchProject;
        private System.Windows.Forms.TextBox _tbSearchCommit;
        private System.Windows.Forms.ColumnHeader _chProjectId;
        private System.Windows.Forms.ColumnHeader _chProjectName;
    }
}
