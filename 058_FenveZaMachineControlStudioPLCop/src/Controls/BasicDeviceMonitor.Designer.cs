namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.Controls
{
    partial class BasicDeviceMonitor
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

        private void InitializeComponent()
        {
            this.panelDeviceInfo = new System.Windows.Forms.Panel();
            this.pictureBoxStatusIndicator = new System.Windows.Forms.PictureBox();
            this.labelDeviceName = new System.Windows.Forms.Label();
            this.panelScopes = new System.Windows.Forms.Panel();
            this.spacerPanel = new System.Windows.Forms.Panel();
            this.panelDeviceInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStatusIndicator)).BeginInit();
            this.SuspendLayout();
            // 
            // panelDeviceInfo
            // 
            this.panelDeviceInfo.AutoSize = true;
            this.panelDeviceInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelDeviceInfo.Controls.Add(this.pictureBoxStatusIndicator);
            this.panelDeviceInfo.Controls.Add(this.labelDeviceName);
            this.panelDeviceInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelDeviceInfo.Location = new System.Drawing.Point(0, 0);
            this.panelDeviceInfo.MinimumSize = new System.Drawing.Size(204, 26);
            this.panelDeviceInfo.Name = "panelDeviceInfo";
            this.panelDeviceInfo.Size = new System.Drawing.Size(204, 26);
            this.panelDeviceInfo.TabIndex = 0;
            // 
            // pictureBoxStatusIndicator
            // 
            this.pictureBoxStatusIndicator.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pictureBoxStatusIndicator.Dock = System.Windows.Forms.DockStyle.Right;
            this.pictureBoxStatusIndicator.Image = global::FenveZa.MachineControlStudio.PLCopenAxisMonitor.Properties.Resources.OfflineIndicator;
            this.pictureBoxStatusIndicator.Location = new System.Drawing.Point(179, 0);
            this.pictureBoxStatusIndicator.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.pictureBoxStatusIndicator.Name = "pictureBoxStatusIndicator";
            this.pictureBoxStatusIndicator.Size = new System.Drawing.Size(23, 24);
            this.pictureBoxStatusIndicator.TabIndex = 1;
            this.pictureBoxStatusIndicator.TabStop = false;
            // 
            // labelDeviceName
            // 
            this.labelDeviceName.AutoSize = true;
            this.labelDeviceName.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelDeviceName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDeviceName.Location = new System.Drawing.Point(4, 6);
            this.labelDeviceName.Name = "labelDeviceName";
            this.labelDeviceName.Size = new System.Drawing.Size(83, 13);
            this.labelDeviceName.TabIndex = 0;
            this.labelDeviceName.Text = "Device Name";
            this.labelDeviceName.Click += new System.EventHandler(this.labelDeviceName_Click);
            // 
            // panelScopes
            // 
            this.panelScopes.AutoSize = true;
            this.panelScopes.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelScopes.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelScopes.Location = new System.Drawing.Point(0, 29);
            this.panelScopes.MinimumSize = new System.Drawing.Size(204, 118);
            this.panelScopes.Name = "panelScopes";
            this.panelScopes.Size = new System.Drawing.Size(204, 118);
            this.panelScopes.TabIndex = 1;
            // 
            // spacerPanel
            // 
            this.spacerPanel.AutoSize = true;
            this.spacerPanel.BackColor = System.Drawing.Color.Gray;
            this.spacerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.spacerPanel.Location = new System.Drawing.Point(0, 26);
            this.spacerPanel.MinimumSize = new System.Drawing.Size(204, 3);
            this.spacerPanel.Name = "spacerPanel";
            this.spacerPanel.Size = new System.Drawing.Size(204, 3);
            this.spacerPanel.TabIndex = 2;
            // 
            // BasicDeviceMonitor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.panelScopes);
            this.Controls.Add(this.spacerPanel);
            this.Controls.Add(this.panelDeviceInfo);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.MinimumSize = new System.Drawing.Size(204, 147);
            this.Name = "BasicDeviceMonitor";
            this.Size = new System.Drawing.Size(204, 147);
            this.panelDeviceInfo.ResumeLayout(false);
            this.panelDeviceInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStatusIndicator)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Panel panelDeviceInfo;
        private System.Windows.Forms.PictureBox pictureBoxStatusIndicator;
        private System.Windows.Forms.Label labelDeviceName;
        private System.Windows.Forms.Panel panelScopes;
        private System.Windows.Forms.Panel spacerPanel;
    }
}
