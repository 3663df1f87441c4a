namespace ELREVIA.ZALDETOR.Connector.Plugin.UI
{
	partial class ZaldetorCommitDialog
	{
		private System.ComponentModel.IContainer components = null;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZaldetorCommitDialog));
			this._tlpMain = new System.Windows.Forms.TableLayoutPanel();
			this._tlpProjects = new System.Windows.Forms.TableLayoutPanel();
			this._cbExistingProject = new System.Windows.Forms.ComboBox();
			this._btnRefresh = new System.Windows.Forms.Button();
			this._tbProjectName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this._cbServerUrl = new System.Windows.Forms.ComboBox();
			this._bodyTabControl = new System.Windows.Forms.TabControl();
			this._commitMessageTabPage = new System.Windows.Forms.TabPage();
			this._pleaseEnterCommitMessageLabel = new System.Windows.Forms.Label();
			this._tbCommitMessage = new System.Windows.Forms.TextBox();
			this._archiveTabPage = new System.Windows.Forms.TabPage();
			this._archiveListView = new ArchiveItemListView();
			this._existingCommitDetailsTabPage = new System.Windows.Forms.TabPage();
			this._existingCommitDetailsTextBox = new System.Windows.Forms.TextBox();
			this._lblExistingProject = new System.Windows.Forms.Label();
			this.flowLayoutPanel_Buttons = new System.Windows.Forms.FlowLayoutPanel();
			this._bCancel = new System.Windows.Forms.Button();
			this._cancelAndDisableAppSyncButton = new System.Windows.Forms.Button();
			this._bOk = new System.Windows.Forms.Button();
			this._bootAppSyncGroupBox = new System.Windows.Forms.GroupBox();
			this._syncBootAppCheckList = new System.Windows.Forms.CheckedListBox();
			this._endDebugSessionCheckBox = new System.Windows.Forms.CheckBox();
			this._existingCommitsLabel = new System.Windows.Forms.Label();
			this._existingCommitsComboBox = new System.Windows.Forms.ComboBox();
			this._uncommittedGitChangesPanel = new System.Windows.Forms.Panel();
			this._gitCheckWarningLabel = new System.Windows.Forms.Label();
			this._commitGitChangesButton = new System.Windows.Forms.Button();
			this._gitCheckInProgressLabel = new System.Windows.Forms.Label();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this._tlpMain.SuspendLayout();
			this._tlpProjects.SuspendLayout();
			this._bodyTabControl.SuspendLayout();
			this._commitMessageTabPage.SuspendLayout();
			this._archiveTabPage.SuspendLayout();
			this._existingCommitDetailsTabPage.SuspendLayout();
			this.flowLayoutPanel_Buttons.SuspendLayout();
			this._bootAppSyncGroupBox.SuspendLayout();
			this._uncommittedGitChangesPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _tlpMain
			// 
			resources.ApplyResources(this._tlpMain, "_tlpMain");
			this._tlpMain.Controls.Add(this._tlpProjects, 1, 2);
			this._tlpMain.Controls.Add(this._tbProjectName, 1, 1);
			this._tlpMain.Controls.Add(this.label2, 0, 1);
			this._tlpMain.Controls.Add(this.label1, 0, 0);
			this._tlpMain.Controls.Add(this._cbServerUrl, 1, 0);
			this._tlpMain.Controls.Add(this._bodyTabControl, 0, 4);
			this._tlpMain.Controls.Add(this._lblExistingProject, 0, 2);
			this._tlpMain.Controls.Add(this.flowLayoutPanel_Buttons, 0, 8);
			this._tlpMain.Controls.Add(this._bootAppSyncGroupBox, 0, 5);
			this._tlpMain.Controls.Add(this._existingCommitsLabel, 0, 3);
			this._tlpMain.Controls.Add(this._existingCommitsComboBox, 1, 3);
			this._tlpMain.Controls.Add(this._uncommittedGitChangesPanel, 0, 7);
			this._tlpMain.Controls.Add(this._gitCheckInProgressLabel, 0, 6);
			this._tlpMain.Name = "_tlpMain";
			// 
			// _tlpProjects
			// 
			resources.ApplyResources(this._tlpProjects, "_tlpProjects");
			this._tlpProjects.Controls.Add(this._cbExistingProject, 0, 0);
			this._tlpProjects.Controls.Add(this._btnRefresh, 1, 0);
			this._tlpProjects.Name = "_tlpProjects";
			// 
			// _cbExistingProject
			// 
			resources.ApplyResources(this._cbExistingProject, "_cbExistingProject");
			this._cbExistingProject.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
			this._cbExistingProject.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this._cbExistingProject.DisplayMember = "Name";
			this._cbExistingProject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbExistingProject.FormattingEnabled = true;
			this._cbExistingProject.Name = "_cbExistingProject";
			this._cbExistingProject.SelectedValueChanged += new System.EventHandler(this._cbExistingProject_SelectedValueChanged);
			// 
			// _btnRefresh
			// 
			resources.ApplyResources(this._btnRefresh, "_btnRefresh");
			this._btnRefresh.Name = "_btnRefresh";
			this._btnRefresh.TabStop = false;
			this._btnRefresh.UseVisualStyleBackColor = true;
			this._btnRefresh.Click += new System.EventHandler(this.btnRefreshProjects_Click);
			// 
			// _tbProjectName
			// 
			resources.ApplyResources(this._tbProjectName, "_tbProjectName");
			this._tbProjectName.Name = "_tbProjectName";
			this._tbProjectName.TextChanged += new System.EventHandler(this._tbProjectName_TextChanged);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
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
			this._cbServerUrl.Name = "_cbServerUrl";
			this._cbServerUrl.Leave += new System.EventHandler(this._cbServerUrl_Leave);
			// 
			// _bodyTabControl
			// 
			resources.ApplyResources(this._bodyTabControl, "_bodyTabControl");
			this._tlpMain.SetColumnSpan(this._bodyTabControl, 2);
			this._bodyTabControl.Controls.Add(this._commitMessageTabPage);
			this._bodyTabControl.Controls.Add(this._archiveTabPage);
			this._bodyTabControl.Controls.Add(this._existingCommitDetailsTabPage);
			this._bodyTabControl.Name = "_bodyTabControl";
			this._bodyTabControl.SelectedIndex = 0;
			// 
			// _commitMessageTabPage
			// 
			this._commitMessageTabPage.Controls.Add(this._pleaseEnterCommitMessageLabel);
			this._commitMessageTabPage.Controls.Add(this._tbCommitMessage);
			resources.ApplyResources(this._commitMessageTabPage, "_commitMessageTabPage");
			this._commitMessageTabPage.Name = "_commitMessageTabPage";
			this._commitMessageTabPage.UseVisualStyleBackColor = true;
			// 
			// _pleaseEnterCommitMessageLabel
			// 
			resources.ApplyResources(this._pleaseEnterCommitMessageLabel, "_pleaseEnterCommitMessageLabel");
			this._pleaseEnterCommitMessageLabel.ForeColor = System.Drawing.SystemColors.GrayText;
			this._pleaseEnterCommitMessageLabel.Name = "_pleaseEnterCommitMessageLabel";
			// 
			// _tbCommitMessage
			// 
			resources.ApplyResources(this._tbCommitMessage, "_tbCommitMessage");
			this._tbCommitMessage.Name = "_tbCommitMessage";
			this._tbCommitMessage.TextChanged += new System.EventHandler(this._tbCommitMessage_TextChanged);
			this._tbCommitMessage.Enter += new System.EventHandler(this._tbCommitMessage_Enter);
			this._tbCommitMessage.Leave += new System.EventHandler(this._tbCommitMessage_Leave);
			// 
			// _archiveTabPage
			// 
			this._archiveTabPage.Controls.Add(this._archiveListView);
			resources.ApplyResources(this._archiveTabPage, "_archiveTabPage");
			this._archiveTabPage.Name = "_archiveTabPage";
			this._archiveTabPage.UseVisualStyleBackColor = true;
			// 
			// _archiveListView
			// 
			this._archiveListView.CheckBoxes = true;
			this._archiveListView.DefaultSelectionForSave = true;
			resources.ApplyResources(this._archiveListView, "_archiveListView");
			this._archiveListView.GridLines = true;
			this._archiveListView.HideSelection = false;
			this._archiveListView.Name = "_archiveListView";
			this._archiveListView.PreselectedArchiveItems = null;
			this._archiveListView.UseCompatibleStateImageBehavior = false;
			this._archiveListView.View = System.Windows.Forms.View.Details;
			// 
			// _existingCommitDetailsTabPage
			// 
			this._existingCommitDetailsTabPage.Controls.Add(this._existingCommitDetailsTextBox);
			resources.ApplyResources(this._existingCommitDetailsTabPage, "_existingCommitDetailsTabPage");
			this._existingCommitDetailsTabPage.Name = "_existingCommitDetailsTabPage";
			this._existingCommitDetailsTabPage.UseVisualStyleBackColor = true;
			// 
			// _existingCommitDetailsTextBox
			// 
			resources.ApplyResources(this._existingCommitDetailsTextBox, "_existingCommitDetailsTextBox");
			this._existingCommitDetailsTextBox.Name = "_existingCommitDetailsTextBox";
			this._existingCommitDetailsTextBox.ReadOnly = true;
			// 
			// _lblExistingProject
			// 
			resources.ApplyResources(this._lblExistingProject, "_lblExistingProject");
			this._lblExistingProject.Name = "_lblExistingProject";
			// 
			// flowLayoutPanel_Buttons
			// 
			resources.ApplyResources(this.flowLayoutPanel_Buttons, "flowLayoutPanel_Buttons");
			this._tlpMain.SetColumnSpan(this.flowLayoutPanel_Buttons, 2);
			this.flowLayoutPanel_Buttons.Controls.Add(this._bCancel);
			this.flowLayoutPanel_Buttons.Controls.Add(this._cancelAndDisableAppSyncButton);
			this.flowLayoutPanel_Buttons.Controls.Add(this._bOk);
			this.flowLayoutPanel_Buttons.Name = "flowLayoutPanel_Buttons";
			// 
			// _bCancel
			// 
			resources.ApplyResources(this._bCancel, "_bCancel");
			this._bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._bCancel.Name = "_bCancel";
			this._bCancel.UseVisualStyleBackColor = true;
			// 
			// _cancelAndDisableAppSyncButton
			// 
			resources.ApplyResources(this._cancelAndDisableAppSyncButton, "_cancelAndDisableAppSyncButton");
			this._cancelAndDisableAppSyncButton.Name = "_cancelAndDisableAppSyncButton";
			this._cancelAndDisableAppSyncButton.UseVisualStyleBackColor = true;
			this._cancelAndDisableAppSyncButton.Click += new System.EventHandler(this._cancelAndDisableAppSyncButton_Click);
			// 
			// _bOk
			// 
			resources.ApplyResources(this._bOk, "_bOk");
			this._bOk.Name = "_bOk";
			this._bOk.UseVisualStyleBackColor = true;
			this._bOk.Click += new System.EventHandler(this._bOk_Click);
			// 
			// _bootAppSyncGroupBox
			// 
			resources.ApplyResources(this._bootAppSyncGroupBox, "_bootAppSyncGroupBox");
			this._tlpMain.SetColumnSpan(this._bootAppSyncGroupBox, 2);
			this._bootAppSyncGroupBox.Controls.Add(this._syncBootAppCheckList);
			this._bootAppSyncGroupBox.Controls.Add(this._endDebugSessionCheckBox);
			this._bootAppSyncGroupBox.Name = "_bootAppSyncGroupBox";
			this._bootAppSyncGroupBox.TabStop = false;
			// 
			// _syncBootAppCheckList
			// 
			resources.ApplyResources(this._syncBootAppCheckList, "_syncBootAppCheckList");
			this._syncBootAppCheckList.MultiColumn = true;
			this._syncBootAppCheckList.Name = "_syncBootAppCheckList";
			this._syncBootAppCheckList.Sorted = true;
			// 
			// _endDebugSessionCheckBox
			// 
			this._endDebugSessionCheckBox.Checked = true;
			this._endDebugSessionCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this._endDebugSessionCheckBox, "_endDebugSessionCheckBox");
			this._endDebugSessionCheckBox.Name = "_endDebugSessionCheckBox";
			this._endDebugSessionCheckBox.UseVisualStyleBackColor = true;
			// 
			// _existingCommitsLabel
			// 
			resources.ApplyResources(this._existingCommitsLabel, "_existingCommitsLabel");
			this._existingCommitsLabel.Name = "_existingCommitsLabel";
			// 
			// _existingCommitsComboBox
			// 
			resources.ApplyResources(this._existingCommitsComboBox, "_existingCommitsComboBox");
			this._existingCommitsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._existingCommitsComboBox.FormattingEnabled = true;
			this._existingCommitsComboBox.Name = "_existingCommitsComboBox";
			this._existingCommitsComboBox.SelectedIndexChanged += new System.EventHandler(this._existingCommitsComboBox_SelectedIndexChanged);
			// 
			// _uncommittedGitChangesPanel
			// 
			resources.ApplyResources(this._uncommittedGitChangesPanel, "_uncommittedGitChangesPanel");
			this._tlpMain.SetColumnSpan(this._uncommittedGitChangesPanel, 2);
			this._uncommittedGitChangesPanel.Controls.Add(this._gitCheckWarningLabel);
			this._uncommittedGitChangesPanel.Controls.Add(this._commitGitChangesButton);
			this._uncommittedGitChangesPanel.Name = "_uncommittedGitChangesPanel";
			// 
			// _gitCheckWarningLabel
			// 
			resources.ApplyResources(this._gitCheckWarningLabel, "_gitCheckWarningLabel");
			this._errorProvider.SetError(this._gitCheckWarningLabel, resources.GetString("_gitCheckWarningLabel.Error"));
			this._errorProvider.SetIconAlignment(this._gitCheckWarningLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_gitCheckWarningLabel.IconAlignment"))));
			this._gitCheckWarningLabel.Name = "_gitCheckWarningLabel";
			// 
			// _commitGitChangesButton
			// 
			resources.ApplyResources(this._commitGitChangesButton, "_commitGitChangesButton");
			this._commitGitChangesButton.Name = "_commitGitChangesButton";
			this._commitGitChangesButton.UseVisualStyleBackColor = true;
			this._commitGitChangesButton.Click += new System.EventHandler(this._commitGitChangesButton_Click);
			// 
			// _gitCheckInProgressLabel
			// 
			resources.ApplyResources(this._gitCheckInProgressLabel, "_gitCheckInProgressLabel");
			this._tlpMain.SetColumnSpan(this._gitCheckInProgressLabel, 2);
			this._errorProvider.SetError(this._gitCheckInProgressLabel, resources.GetString("_gitCheckInProgressLabel.Error"));
			this._gitCheckInProgressLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._errorProvider.SetIconAlignment(this._gitCheckInProgressLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_gitCheckInProgressLabel.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._gitCheckInProgressLabel, ((int)(resources.GetObject("_gitCheckInProgressLabel.IconPadding"))));
			this._gitCheckInProgressLabel.Name = "_gitCheckInProgressLabel";
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.FileName = "openFileDialog1";
			// 
			// ZaldetorCommitDialog
			// 
			this.AcceptButton = this._bOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._bCancel;
			this.Controls.Add(this._tlpMain);
			this.MinimizeBox = false;
			this.Name = "ZaldetorCommitDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this._tlpMain.ResumeLayout(false);
			this._tlpMain.PerformLayout();
			this._tlpProjects.ResumeLayout(false);
			this._bodyTabControl.ResumeLayout(false);
			this._commitMessageTabPage.ResumeLayout(false);
			this._commitMessageTabPage.PerformLayout();
			this._archiveTabPage.ResumeLayout(false);
			this._existingCommitDetailsTabPage.ResumeLayout(false);
			this._existingCommitDetailsTabPage.PerformLayout();
			this.flowLayoutPanel_Buttons.ResumeLayout(false);
			this.flowLayoutPanel_Buttons.PerformLayout();
			this._bootAppSyncGroupBox.ResumeLayout(false);
			this._uncommittedGitChangesPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);

		}

		private System.Windows.Forms.TableLayoutPanel _tlpMain;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel_Buttons;
		private System.Windows.Forms.Button _bCancel;
		private System.Windows.Forms.Button _bOk;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.TextBox _tbProjectName;
		private System.Windows.Forms.ComboBox _cbServerUrl;
		private System.Windows.Forms.TabControl _bodyTabControl;
		private System.Windows.Forms.TabPage _commitMessageTabPage;
		private System.Windows.Forms.TextBox _tbCommitMessage;
		private System.Windows.Forms.TabPage _archiveTabPage;
		private ArchiveItemListView _archiveListView;
		private System.Windows.Forms.Label _pleaseEnterCommitMessageLabel;
		private System.Windows.Forms.Label _lblExistingProject;
		private System.Windows.Forms.ComboBox _cbExistingProject;
		private System.Windows.Forms.TableLayoutPanel _tlpProjects;
		private System.Windows.Forms.Button _btnRefresh;
		private System.Windows.Forms.GroupBox _bootAppSyncGroupBox;
		private System.Windows.Forms.CheckedListBox _syncBootAppCheckList;
		private System.Windows.Forms.CheckBox _endDebugSessionCheckBox;
		private System.Windows.Forms.Button _cancelAndDisableAppSyncButton;
		private System.Windows.Forms.Label _existingCommitsLabel;
		private System.Windows.Forms.ComboBox _existingCommitsComboBox;
		private System.Windows.Forms.TabPage _existingCommitDetailsTabPage;
		private System.Windows.Forms.TextBox _existingCommitDetailsTextBox;
		private System.Windows.Forms.Panel _uncommittedGitChangesPanel;
		private System.Windows.Forms.Label _gitCheckWarningLabel;
		private System.Windows.Forms.Button _commitGitChangesButton;
		private System.Windows.Forms.Label _gitCheckInProgressLabel;
	}
}
