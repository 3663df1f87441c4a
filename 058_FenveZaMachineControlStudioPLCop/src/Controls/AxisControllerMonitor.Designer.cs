namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.Controls
{
    partial class AxisControllerMonitor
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
            this.labelControllerStatValue = new System.Windows.Forms.Label();
            this.controllerStatValuePanel = new System.Windows.Forms.Panel();
            this.controllerStatValuePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelControllerStatValue
            // 
            this.labelControllerStatValue.AutoSize = true;
            this.labelControllerStatValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelControllerStatValue.ForeColor = System.Drawing.Color.DimGray;
            this.labelControllerStatValue.Location = new System.Drawing.Point(1, 8);
            this.labelControllerStatValue.Margin = new System.Windows.Forms.Padding(0);
            this.labelControllerStatValue.MaximumSize = new System.Drawing.Size(198, 0);
            this.labelControllerStatValue.Name = "labelControllerStatValue";
            this.labelControllerStatValue.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.labelControllerStatValue.Size = new System.Drawing.Size(64, 13);
            this.labelControllerStatValue.TabIndex = 1;
            this.labelControllerStatValue.Text = "Unknown";
            // 
            // controllerStatValuePanel
            // 
            this.controllerStatValuePanel.AutoSize = true;
            this.controllerStatValuePanel.Controls.Add(this.labelControllerStatValue);
            this.controllerStatValuePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.controllerStatValuePanel.Location = new System.Drawing.Point(0, 0);
            this.controllerStatValuePanel.Margin = new System.Windows.Forms.Padding(0);
            this.controllerStatValuePanel.Name = "controllerStatValuePanel";
            this.controllerStatValuePanel.Size = new System.Drawing.Size(204, 21);
            this.controllerStatValuePanel.TabIndex = 2;
            // 
            // AxisControllerMonitor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.controllerStatValuePanel);
            this.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.MinimumSize = new System.Drawing.Size(204, 29);
            this.Name = "AxisControllerMonitor";
            this.Size = new System.Drawing.Size(204, 29);
            this.SizeChanged += new System.EventHandler(this.AxisControllerMonitor_SizeChanged);
            this.controllerStatValuePanel.ResumeLayout(false);
            this.controllerStatValuePanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelControllerStatValue;
        private System.Windows.Forms.Panel controllerStatValuePanel;
    }
}
