namespace ELREVIA.ZALDETOR.Connector.Plugin.UI
{
    partial class CheckoutCategorySelectionDialog
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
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

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ELREVIA.ZALDETOR.Connector.Plugin.UI.CheckoutCategorySelectionDialog));
            flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            _cancelButton = new System.Windows.Forms.Button();
            _okButton = new System.Windows.Forms.Button();
            _repositoriesGroupBox = new System.Windows.Forms.GroupBox();
            tableLayoutRepositories = new System.Windows.Forms.TableLayoutPanel();
            _devicesComboBox = new System.Windows.Forms.ComboBox();
            _libRepositoryLabel = new System.Windows.Forms.Label();
            _librariesComboBox = new System.Windows.Forms.ComboBox();
            _deviceRepositoryLabel = new System.Windows.Forms.Label();
            _archiveItemGroupBox = new System.Windows.Forms.GroupBox();
            _archiveItems = new ArchiveItemListView();
            flowLayoutPanel1.SuspendLayout();
            _repositoriesGroupBox.SuspendLayout();
            _archiveItemGroupBox.SuspendLayout();
            tableLayoutRepositories.SuspendLayout();
            SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Controls.Add(_cancelButton);
            flowLayoutPanel1.Controls.Add(_okButton);
            resources.ApplyResources(flowLayoutPanel1, "flowLayoutPanel1");
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // _cancelButton
            // 
            _cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(_cancelButton, "_cancelButton");
            _cancelButton.Name = "_cancelButton";
            _cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            _okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(_okButton, "_okButton");
            _okButton.Name = "_okButton";
            _okButton.UseVisualStyleBackColor = true;
            _okButton.Click += _okButton_Click;
            // 
            // _repositoriesGroupBox
            // 
            _repositoriesGroupBox.Controls.Add(tableLayoutRepositories);
            resources.ApplyResources(_repositoriesGroupBox, "_repositoriesGroupBox");
            _repositoriesGroupBox.Name = "_repositoriesGroupBox";
            _repositoriesGroupBox.TabStop = false;
            // 
            // tableLayoutRepositories
            // 
            resources.ApplyResources(tableLayoutRepositories, "tableLayoutRepositories");
            tableLayoutRepositories.Controls.Add(_devicesComboBox, 1, 0);
            tableLayoutRepositories.Controls.Add(_libRepositoryLabel, 0, 1);
            tableLayoutRepositories.Controls.Add(_librariesComboBox, 1, 1);
            tableLayoutRepositories.Controls.Add(_deviceRepositoryLabel, 0, 0);
            tableLayoutRepositories.Name = "tableLayoutRepositories";
            // 
            // _devicesComboBox
            // 
            resources.ApplyResources(_devicesComboBox, "_devicesComboBox");
            _devicesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _devicesComboBox.FormattingEnabled = true;
            _devicesComboBox.Name = "_devicesComboBox";
            // 
            // _libRepositoryLabel
            // 
            resources.ApplyResources(_libRepositoryLabel, "_libRepositoryLabel");
            _libRepositoryLabel.Name = "_libRepositoryLabel";
            // 
            // _librariesComboBox
            // 
            resources.ApplyResources(_librariesComboBox, "_librariesComboBox");
            _librariesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _librariesComboBox.FormattingEnabled = true;
            _librariesComboBox.Name = "_librariesComboBox";
            // 
            // _deviceRepositoryLabel
            // 
            resources.ApplyResources(_deviceRepositoryLabel, "_deviceRepositoryLabel");
            _deviceRepositoryLabel.Name = "_deviceRepositoryLabel";
            // 
            // _archiveItemGroupBox
            // 
            _archiveItemGroupBox.Controls.Add(_archiveItems);
            resources.ApplyResources(_archiveItemGroupBox, "_archiveItemGroupBox");
            _archiveItemGroupBox.Name = "_archiveItemGroupBox";
            _archiveItemGroupBox.TabStop = false;
            // 
            // _archiveItems
            // 
            _archiveItems.CheckBoxes = true;
            _archiveItems.DefaultSelectionForSave = true;
            resources.ApplyResources(_archiveItems, "_archiveItems");
            _archiveItems.GridLines = true;
            _archiveItems.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] { (System.Windows.Forms.ListViewGroup)resources.GetObject("_archiveItems.Groups"), (System.Windows.Forms.ListViewGroup)resources.GetObject("_archiveItems.Groups1") });
            _archiveItems.HideSelection = false;
            _archiveItems.Items.AddRange(new System.Windows.Forms.ListViewItem[] { (System.Windows.Forms.ListViewItem)resources.GetObject("_archiveItems.Items") });
            _archiveItems.Name = "_archiveItems";
            _archiveItems.PreselectedArchiveItems = null;
            _archiveItems.UseCompatibleStateImageBehavior = false;
            _archiveItems.View = System.Windows.Forms.View.Details;
            // 
            // CheckoutCategorySelectionDialog
            // 
            AcceptButton = _okButton;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = _cancelButton;
            Controls.Add(_archiveItemGroupBox);
            Controls.Add(_repositoriesGroupBox);
            Controls.Add(flowLayoutPanel1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CheckoutCategorySelectionDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            flowLayoutPanel1.ResumeLayout(false);
            _repositoriesGroupBox.ResumeLayout(false);
            _repositoriesGroupBox.PerformLayout();
            _archiveItemGroupBox.ResumeLayout(false);
            tableLayoutRepositories.ResumeLayout(false);
            tableLayoutRepositories.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.GroupBox _repositoriesGroupBox;
        private System.Windows.Forms.ComboBox _devicesComboBox;
        private System.Windows.Forms.ComboBox _librariesComboBox;
        private System.Windows.Forms.GroupBox _archiveItemGroupBox;
        private ArchiveItemListView _archiveItems;
        private System.Windows.Forms.Label _deviceRepositoryLabel;
        private System.Windows.Forms.Label _libRepositoryLabel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutRepositories;
    }
}
