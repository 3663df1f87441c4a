namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.Controls
{
    partial class NoMonitorsPanel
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
            this.labelNoMonitorableDevs = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelNoMonitorableDevs
            // 
            this.labelNoMonitorableDevs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelNoMonitorableDevs.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelNoMonitorableDevs.ForeColor = System.Drawing.Color.Blue;
            this.labelNoMonitorableDevs.Location = new System.Drawing.Point(0, 0);
            this.labelNoMonitorableDevs.Name = "labelNoMonitorableDevs";
            this.labelNoMonitorableDevs.Size = new System.Drawing.Size(150, 150);
            this.labelNoMonitorableDevs.TabIndex = 0;
            this.labelNoMonitorableDevs.Text = "...";
            this.labelNoMonitorableDevs.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // NoMonitorsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelNoMonitorableDevs);
            this.Name = "NoMonitorsPanel";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label labelNoMonitorableDevs;
    }
}
