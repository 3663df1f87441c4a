namespace FenveZa.Elrevia.Customisation
{
    partial class AboutDialogForm
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.systemInformationButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.exportButton = new System.Windows.Forms.Button();
            this.componentsListView = new FenveZa.ElreVia.DralaTia.WinForms.SortableListView();
            this.componentColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.versionColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.pluginDescriptionLabel = new FenveZa.Elrevia.Common.CustomControls.LabelEx();
            this.pluginNameLabel = new FenveZa.Elrevia.Common.CustomControls.LabelEx();
            this.pluginManufacturerLabel = new FenveZa.Elrevia.Common.CustomControls.LabelEx();
            this.descriptionPanel = new System.Windows.Forms.Panel();
            this.productLabelEx = new FenveZa.Elrevia.Common.CustomControls.LabelEx();
            this.allRightsReservedLabelEx = new FenveZa.Elrevia.Common.CustomControls.LabelEx();
            this.copyrightLabelEx = new FenveZa.Elrevia.Common.CustomControls.LabelEx();
            this.netfxTitleLabelEx = new FenveZa.Elrevia.Common.CustomControls.LabelEx();
            this.osLabelEx = new FenveZa.Elrevia.Common.CustomControls.LabelEx();
            this.netfxLabelEx = new FenveZa.Elrevia.Common.CustomControls.LabelEx();
            this.exportSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPagePlugins = new System.Windows.Forms.TabPage();
            this.tabPageLicenses = new System.Windows.Forms.TabPage();
            this.licenseTextPanel = new System.Windows.Forms.Panel();
            this.licenseTextBox = new System.Windows.Forms.RichTextBox();
            this.licensesListView = new FenveZa.ElreVia.DralaTia.WinForms.SortableListView();
            this.componentLicenseColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.titleLabelEx = new FenveZa.Elrevia.Common.CustomControls.LabelEx();
            this.headerPanel = new System.Windows.Forms.Panel();
            this.descriptionPanel.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPagePlugins.SuspendLayout();
            this.tabPageLicenses.SuspendLayout();
            this.licenseTextPanel.SuspendLayout();
            this.headerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // systemInformationButton
            // 
            this.systemInformationButton.Location = new System.Drawing.Point(433, 430);
            this.systemInformationButton.Name = "systemInformationButton";
            this.systemInformationButton.Size = new System.Drawing.Size(75, 23);
            this.systemInformationButton.TabIndex = 3;
            this.systemInformationButton.Text = "System Info";
            this.systemInformationButton.UseVisualStyleBackColor = true;
            this.systemInformationButton.Click += new System.EventHandler(this.systemInformationButton_Click);
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.okButton.Location = new System.Drawing.Point(595, 430);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // exportButton
            // 
            this.exportButton.Location = new System.Drawing.Point(514, 430);
            this.exportButton.Name = "exportButton";
            this.exportButton.Size = new System.Drawing.Size(75, 23);
            this.exportButton.TabIndex = 4;
            this.exportButton.Text = "Export";
            this.exportButton.UseVisualStyleBackColor = true;
            this.exportButton.Click += new System.EventHandler(this.exportButton_Click);
            // 
            // componentsListView
            // 
            this.componentsListView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.componentsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.componentColumnHeader,
            this.versionColumnHeader});
            this.componentsListView.FullRowSelect = true;
            this.componentsListView.HideSelection = false;
            this.componentsListView.Location = new System.Drawing.Point(6, 6);
            this.componentsListView.MultiSelect = false;
            this.componentsListView.Name = "componentsListView";
            this.componentsListView.Size = new System.Drawing.Size(431, 252);
            this.componentsListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.componentsListView.TabIndex = 2;
            this.componentsListView.UseCompatibleStateImageBehavior = false;
            this.componentsListView.View = System.Windows.Forms.View.Details;
            this.componentsListView.SelectedIndexChanged += new System.EventHandler(this.componentsListView_SelectedIndexChanged);
            // 
            // componentColumnHeader
            // 
            this.componentColumnHeader.Text = "Component";
            this.componentColumnHeader.Width = 328;
            // 
            // versionColumnHeader
            // 
            this.versionColumnHeader.Text = "Version";
            this.versionColumnHeader.Width = 73;
            // 
            // pluginDescriptionLabel
            // 
            this.pluginDescriptionLabel.BackColor = System.Drawing.SystemColors.Window;
            this.pluginDescriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pluginDescriptionLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pluginDescriptionLabel.Location = new System.Drawing.Point(0, 35);
            this.pluginDescriptionLabel.Name = "pluginDescriptionLabel";
            this.pluginDescriptionLabel.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.pluginDescriptionLabel.Size = new System.Drawing.Size(196, 216);
            this.pluginDescriptionLabel.TabIndex = 5;
            this.pluginDescriptionLabel.Text = "Description";
            // 
            // pluginNameLabel
            // 
            this.pluginNameLabel.AutoSize = true;
            this.pluginNameLabel.BackColor = System.Drawing.SystemColors.Window;
            this.pluginNameLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.pluginNameLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pluginNameLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pluginNameLabel.Location = new System.Drawing.Point(0, 0);
            this.pluginNameLabel.MaximumSize = new System.Drawing.Size(198, 0);
            this.pluginNameLabel.MinimumSize = new System.Drawing.Size(198, 10);
            this.pluginNameLabel.Name = "pluginNameLabel";
            this.pluginNameLabel.Size = new System.Drawing.Size(198, 15);
            this.pluginNameLabel.TabIndex = 6;
            this.pluginNameLabel.Text = "Name";
            // 
            // pluginManufacturerLabel
            // 
            this.pluginManufacturerLabel.AutoSize = true;
            this.pluginManufacturerLabel.BackColor = System.Drawing.SystemColors.Window;
            this.pluginManufacturerLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.pluginManufacturerLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pluginManufacturerLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pluginManufacturerLabel.Location = new System.Drawing.Point(0, 15);
            this.pluginManufacturerLabel.MaximumSize = new System.Drawing.Size(198, 0);
            this.pluginManufacturerLabel.MinimumSize = new System.Drawing.Size(198, 10);
            this.pluginManufacturerLabel.Name = "pluginManufacturerLabel";
            this.pluginManufacturerLabel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.pluginManufacturerLabel.Size = new System.Drawing.Size(198, 20);
            this.pluginManufacturerLabel.TabIndex = 7;
            this.pluginManufacturerLabel.Text = "Manufacturer";
            // 
            // descriptionPanel
            // 
            this.descriptionPanel.BackColor = System.Drawing.SystemColors.Window;
            this.descriptionPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.descriptionPanel.Controls.Add(this.pluginDescriptionLabel);
            this.descriptionPanel.Controls.Add(this.pluginManufacturerLabel);
            this.descriptionPanel.Controls.Add(this.pluginNameLabel);
            this.descriptionPanel.Location = new System.Drawing.Point(443, 6);
            this.descriptionPanel.Name = "descriptionPanel";
            this.descriptionPanel.Size = new System.Drawing.Size(198, 253);
            this.descriptionPanel.TabIndex = 8;
            // 
            // productLabelEx
            // 
            this.productLabelEx.AutoSize = true;
            this.productLabelEx.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.productLabelEx.Location = new System.Drawing.Point(12, 77);
            this.productLabelEx.Name = "productLabelEx";
            this.productLabelEx.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
            this.productLabelEx.Size = new System.Drawing.Size(84, 19);
            this.productLabelEx.TabIndex = 10;
            this.productLabelEx.Text = "Product Name";
            // 
            // allRightsReservedLabelEx
            // 
            this.allRightsReservedLabelEx.AutoSize = true;
            this.allRightsReservedLabelEx.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.allRightsReservedLabelEx.Location = new System.Drawing.Point(12, 111);
            this.allRightsReservedLabelEx.Name = "allRightsReservedLabelEx";
            this.allRightsReservedLabelEx.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
            this.allRightsReservedLabelEx.Size = new System.Drawing.Size(104, 19);
            this.allRightsReservedLabelEx.TabIndex = 10;
            this.allRightsReservedLabelEx.Text = "All rights reserved.";
            // 
            // copyrightLabelEx
            // 
            this.copyrightLabelEx.AutoSize = true;
            this.copyrightLabelEx.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.copyrightLabelEx.Location = new System.Drawing.Point(12, 94);
            this.copyrightLabelEx.Name = "copyrightLabelEx";
            this.copyrightLabelEx.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
            this.copyrightLabelEx.Size = new System.Drawing.Size(184, 19);
            this.copyrightLabelEx.TabIndex = 10;
            this.copyrightLabelEx.Text = "© 2024 Fabrikam Drives";
            // 
            // netfxTitleLabelEx
            // 
            this.netfxTitleLabelEx.AutoSize = true;
            this.netfxTitleLabelEx.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.netfxTitleLabelEx.Location = new System.Drawing.Point(383, 94);
            this.netfxTitleLabelEx.Name = "netfxTitleLabelEx";
            this.netfxTitleLabelEx.Size = new System.Drawing.Size(145, 15);
            this.netfxTitleLabelEx.TabIndex = 11;
            this.netfxTitleLabelEx.Text = "Microsoft .Net Framework";
            // 
            // osLabelEx
            // 
            this.osLabelEx.AutoSize = true;
            this.osLabelEx.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.osLabelEx.Location = new System.Drawing.Point(383, 77);
            this.osLabelEx.Name = "osLabelEx";
            this.osLabelEx.Size = new System.Drawing.Size(56, 15);
            this.osLabelEx.TabIndex = 11;
            this.osLabelEx.Text = "Windows";
            // 
            // netfxLabelEx
            // 
            this.netfxLabelEx.AutoSize = true;
            this.netfxLabelEx.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.netfxLabelEx.Location = new System.Drawing.Point(383, 111);
            this.netfxLabelEx.Name = "netfxLabelEx";
            this.netfxLabelEx.Size = new System.Drawing.Size(132, 15);
            this.netfxLabelEx.TabIndex = 11;
            this.netfxLabelEx.Text = ".Net Framework Version";
            // 
            // exportSaveFileDialog
            // 
            this.exportSaveFileDialog.DefaultExt = "txt";
            this.exportSaveFileDialog.FileName = "VersionInfo";
            this.exportSaveFileDialog.Filter = "Text files|*.txt|All files|*.*";
            this.exportSaveFileDialog.Title = "Export Version Information";
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPagePlugins);
            this.tabControl1.Controls.Add(this.tabPageLicenses);
            this.tabControl1.Location = new System.Drawing.Point(12, 133);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(658, 291);
            this.tabControl1.TabIndex = 1;
            // 
            // tabPagePlugins
            // 
            this.tabPagePlugins.Controls.Add(this.descriptionPanel);
            this.tabPagePlugins.Controls.Add(this.componentsListView);
            this.tabPagePlugins.Location = new System.Drawing.Point(4, 22);
            this.tabPagePlugins.Name = "tabPagePlugins";
            this.tabPagePlugins.Padding = new System.Windows.Forms.Padding(3);
            this.tabPagePlugins.Size = new System.Drawing.Size(650, 265);
            this.tabPagePlugins.TabIndex = 0;
            this.tabPagePlugins.Text = "Components";
            this.tabPagePlugins.UseVisualStyleBackColor = true;
            // 
            // tabPageLicenses
            // 
            this.tabPageLicenses.Controls.Add(this.licenseTextPanel);
            this.tabPageLicenses.Controls.Add(this.licensesListView);
            this.tabPageLicenses.Location = new System.Drawing.Point(4, 22);
            this.tabPageLicenses.Name = "tabPageLicenses";
            this.tabPageLicenses.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageLicenses.Size = new System.Drawing.Size(650, 265);
            this.tabPageLicenses.TabIndex = 1;
            this.tabPageLicenses.Text = "Licenses";
            this.tabPageLicenses.UseVisualStyleBackColor = true;
            // 
            // licenseTextPanel
            // 
            this.licenseTextPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.licenseTextPanel.Controls.Add(this.licenseTextBox);
            this.licenseTextPanel.Location = new System.Drawing.Point(216, 6);
            this.licenseTextPanel.Name = "licenseTextPanel";
            this.licenseTextPanel.Size = new System.Drawing.Size(428, 253);
            this.licenseTextPanel.TabIndex = 3;
            // 
            // licenseTextBox
            // 
            this.licenseTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.licenseTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.licenseTextBox.Location = new System.Drawing.Point(0, 0);
            this.licenseTextBox.Name = "licenseTextBox";
            this.licenseTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.licenseTextBox.Size = new System.Drawing.Size(426, 251);
            this.licenseTextBox.TabIndex = 2;
            this.licenseTextBox.Text = "";
            this.licenseTextBox.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.licenseTextBox_LinkClicked);
            // 
            // licensesListView
            // 
            this.licensesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.componentLicenseColumnHeader});
            this.licensesListView.FullRowSelect = true;
            this.licensesListView.HideSelection = false;
            this.licensesListView.Location = new System.Drawing.Point(6, 6);
            this.licensesListView.Name = "licensesListView";
            this.licensesListView.Size = new System.Drawing.Size(204, 253);
            this.licensesListView.TabIndex = 2;
            this.licensesListView.UseCompatibleStateImageBehavior = false;
            this.licensesListView.View = System.Windows.Forms.View.Details;
            this.licensesListView.SelectedIndexChanged += new System.EventHandler(this.licensesListView_SelectedIndexChanged);
            // 
            // componentLicenseColumnHeader
            // 
            this.componentLicenseColumnHeader.Text = "Component";
            this.componentLicenseColumnHeader.Width = 170;
            // 
            // titleLabelEx
            // 
            this.titleLabelEx.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.titleLabelEx.AutoSize = true;
            this.titleLabelEx.BackColor = System.Drawing.Color.Transparent;
            this.titleLabelEx.Font = new System.Drawing.Font("Segoe UI", 22F);
            this.titleLabelEx.ForeColor = System.Drawing.Color.White;
            this.titleLabelEx.Location = new System.Drawing.Point(12, 11);
            this.titleLabelEx.Name = "titleLabelEx";
            this.titleLabelEx.Size = new System.Drawing.Size(209, 41);
            this.titleLabelEx.TabIndex = 0;
            this.titleLabelEx.Text = "Product Name";
            this.titleLabelEx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            // 
            // headerPanel
            // 
            this.headerPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(100)))), ((int)(((byte)(180)))));
            this.headerPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.headerPanel.Controls.Add(this.titleLabelEx);
            this.headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerPanel.Location = new System.Drawing.Point(0, 0);
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Size = new System.Drawing.Size(682, 64);
            this.headerPanel.TabIndex = 2;
            // 
            // AboutDialogForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.okButton;
            this.ClientSize = new System.Drawing.Size(682, 465);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.allRightsReservedLabelEx);
            this.Controls.Add(this.netfxLabelEx);
            this.Controls.Add(this.netfxTitleLabelEx);
            this.Controls.Add(this.osLabelEx);
            this.Controls.Add(this.copyrightLabelEx);
            this.Controls.Add(this.productLabelEx);
            this.Controls.Add(this.exportButton);
            this.Controls.Add(this.headerPanel);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.systemInformationButton);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutDialogForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About";
            this.descriptionPanel.ResumeLayout(false);
            this.descriptionPanel.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPagePlugins.ResumeLayout(false);
            this.tabPageLicenses.ResumeLayout(false);
            this.licenseTextPanel.ResumeLayout(false);
            this.headerPanel.ResumeLayout(false);
            this.headerPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button systemInformationButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button exportButton;
        private FenveZa.ElreVia.DralaTia.WinForms.SortableListView componentsListView;
        private System.Windows.Forms.ColumnHeader componentColumnHeader;
        private System.Windows.Forms.ColumnHeader versionColumnHeader;
        private FenveZa.Elrevia.Common.CustomControls.LabelEx pluginDescriptionLabel;
        private FenveZa.Elrevia.Common.CustomControls.LabelEx pluginNameLabel;
        private FenveZa.Elrevia.Common.CustomControls.LabelEx pluginManufacturerLabel;
        private System.Windows.Forms.Panel descriptionPanel;
        private FenveZa.Elrevia.Common.CustomControls.LabelEx productLabelEx;
        private FenveZa.Elrevia.Common.CustomControls.LabelEx allRightsReservedLabelEx;
        private FenveZa.Elrevia.Common.CustomControls.LabelEx copyrightLabelEx;
        private FenveZa.Elrevia.Common.CustomControls.LabelEx netfxTitleLabelEx;
        private FenveZa.Elrevia.Common.CustomControls.LabelEx osLabelEx;
        private FenveZa.Elrevia.Common.CustomControls.LabelEx netfxLabelEx;
        private System.Windows.Forms.SaveFileDialog exportSaveFileDialog;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPagePlugins;
        private System.Windows.Forms.TabPage tabPageLicenses;
        private FenveZa.ElreVia.DralaTia.WinForms.SortableListView licensesListView;
        private System.Windows.Forms.ColumnHeader componentLicenseColumnHeader;
        private FenveZa.Elrevia.Common.CustomControls.LabelEx titleLabelEx;
        private System.Windows.Forms.Panel headerPanel;
        private System.Windows.Forms.RichTextBox licenseTextBox;
        private System.Windows.Forms.Panel licenseTextPanel;
    }
}
