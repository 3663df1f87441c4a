namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.Controls
{
    partial class MonitorItemsContainer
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
            this.monitorsFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // monitorsFlowPanel
            // 
            this.monitorsFlowPanel.AutoSize = true;
            this.monitorsFlowPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.monitorsFlowPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.monitorsFlowPanel.Location = new System.Drawing.Point(0, 0);
            this.monitorsFlowPanel.MinimumSize = new System.Drawing.Size(210, 0);
            this.monitorsFlowPanel.Name = "monitorsFlowPanel";
            this.monitorsFlowPanel.Size = new System.Drawing.Size(210, 0);
            this.monitorsFlowPanel.TabIndex = 0;
            this.monitorsFlowPanel.WrapContents = false;
            // 
            // MonitorItemsContainer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.monitorsFlowPanel);
            this.MinimumSize = new System.Drawing.Size(210, 0);
            this.Name = "MonitorItemsContainer";
            this.Size = new System.Drawing.Size(210, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel monitorsFlowPanel;
    }
}
