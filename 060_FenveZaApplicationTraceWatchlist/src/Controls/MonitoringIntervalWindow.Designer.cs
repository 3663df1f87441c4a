namespace FenveZa.Application.TraceWatchlist.Controls
{
    partial class MonitoringIntervalWindow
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.devicesMonIntPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonsPanel = new System.Windows.Forms.Panel();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.allMonIntPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // devicesMonIntPanel
            // 
            this.devicesMonIntPanel.AutoScroll = true;
            this.devicesMonIntPanel.AutoSize = true;
            this.devicesMonIntPanel.BackColor = System.Drawing.SystemColors.Window;
            this.devicesMonIntPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.devicesMonIntPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.devicesMonIntPanel.Location = new System.Drawing.Point(0, 2);
            this.devicesMonIntPanel.MinimumSize = new System.Drawing.Size(2, 25);
            this.devicesMonIntPanel.Name = "devicesMonIntPanel";
            this.devicesMonIntPanel.Padding = new System.Windows.Forms.Padding(3);
            this.devicesMonIntPanel.Size = new System.Drawing.Size(194, 25);
            this.devicesMonIntPanel.TabIndex = 0;
            this.devicesMonIntPanel.WrapContents = false;
            // 
            // buttonsPanel
            // 
            this.buttonsPanel.BackColor = System.Drawing.SystemColors.Window;
            this.buttonsPanel.Controls.Add(this.okButton);
            this.buttonsPanel.Controls.Add(this.cancelButton);
            this.buttonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonsPanel.Location = new System.Drawing.Point(0, 59);
            this.buttonsPanel.MinimumSize = new System.Drawing.Size(0, 30);
            this.buttonsPanel.Name = "buttonsPanel";
            this.buttonsPanel.Padding = new System.Windows.Forms.Padding(0, 4, 3, 4);
            this.buttonsPanel.Size = new System.Drawing.Size(194, 33);
            this.buttonsPanel.TabIndex = 2;
            // 
            // okButton
            // 
            this.okButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.okButton.Location = new System.Drawing.Point(91, 4);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(50, 25);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.cancelButton.Location = new System.Drawing.Point(141, 4);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(50, 25);
            this.cancelButton.TabIndex = 0;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // allMonIntPanel
            // 
            this.allMonIntPanel.AutoSize = true;
            this.allMonIntPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.allMonIntPanel.Location = new System.Drawing.Point(0, 27);
            this.allMonIntPanel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 5);
            this.allMonIntPanel.MinimumSize = new System.Drawing.Size(0, 3);
            this.allMonIntPanel.Name = "allMonIntPanel";
            this.allMonIntPanel.Size = new System.Drawing.Size(194, 3);
            this.allMonIntPanel.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.MinimumSize = new System.Drawing.Size(0, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(194, 2);
            this.panel1.TabIndex = 3;
            // 
            // MonitoringIntervalWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(194, 92);
            this.ControlBox = false;
            this.Controls.Add(this.buttonsPanel);
            this.Controls.Add(this.allMonIntPanel);
            this.Controls.Add(this.devicesMonIntPanel);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MinimumSize = new System.Drawing.Size(200, 98);
            this.Name = "MonitoringIntervalWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Change Monitoring Intervals";
            this.Load += new System.EventHandler(this.MonitoringIntervalWindow_Load);
            this.buttonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel devicesMonIntPanel;
        private System.Windows.Forms.Panel buttonsPanel;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.FlowLayoutPanel allMonIntPanel;
        private System.Windows.Forms.Panel panel1;
    }
}
