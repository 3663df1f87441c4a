using System.ComponentModel;
using System.Windows.Forms;

namespace FenveZa.Application.TraceWatchlist.Controls
{
    partial class TraceWatchOptionControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelOverview = new System.Windows.Forms.Label();
            this.checkBoxShowGrid = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoScale = new System.Windows.Forms.CheckBox();
            this.checkBoxShowBinaryView = new System.Windows.Forms.CheckBox();
            this.checkBoxTextColor = new System.Windows.Forms.CheckBox();
            this.checkBoxTraceColor = new System.Windows.Forms.CheckBox();
            this.buttonTextColor = new System.Windows.Forms.Button();
            this.buttonTraceColor = new System.Windows.Forms.Button();
            this.panelTextColor = new System.Windows.Forms.Panel();
            this.panelTraceColor = new System.Windows.Forms.Panel();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.SuspendLayout();
            // 
            // labelOverview
            // 
            this.labelOverview.AutoSize = true;
            this.labelOverview.Location = new System.Drawing.Point(-3, 0);
            this.labelOverview.Name = "labelOverview";
            this.labelOverview.Size = new System.Drawing.Size(289, 13);
            this.labelOverview.TabIndex = 0;
            this.labelOverview.Text = "The following are the default options for Trace Watch items.";
            // 
            // checkBoxShowGrid
            // 
            this.checkBoxShowGrid.AutoSize = true;
            this.checkBoxShowGrid.Location = new System.Drawing.Point(12, 71);
            this.checkBoxShowGrid.Name = "checkBoxShowGrid";
            this.checkBoxShowGrid.Size = new System.Drawing.Size(106, 17);
            this.checkBoxShowGrid.TabIndex = 1;
            this.checkBoxShowGrid.Text = "Show Trace Grid";
            this.checkBoxShowGrid.UseVisualStyleBackColor = true;
            // 
            // checkBoxAutoScale
            // 
            this.checkBoxAutoScale.AutoSize = true;
            this.checkBoxAutoScale.Location = new System.Drawing.Point(12, 25);
            this.checkBoxAutoScale.Name = "checkBoxAutoScale";
            this.checkBoxAutoScale.Size = new System.Drawing.Size(78, 17);
            this.checkBoxAutoScale.TabIndex = 2;
            this.checkBoxAutoScale.Text = "Auto Scale";
            this.checkBoxAutoScale.UseVisualStyleBackColor = true;
            // 
            // checkBoxShowBinaryView
            // 
            this.checkBoxShowBinaryView.AutoSize = true;
            this.checkBoxShowBinaryView.Location = new System.Drawing.Point(12, 48);
            this.checkBoxShowBinaryView.Name = "checkBoxShowBinaryView";
            this.checkBoxShowBinaryView.Size = new System.Drawing.Size(111, 17);
            this.checkBoxShowBinaryView.TabIndex = 3;
            this.checkBoxShowBinaryView.Text = "Show Binary View";
            this.checkBoxShowBinaryView.UseVisualStyleBackColor = true;
            // 
            // checkBoxTextColor
            // 
            this.checkBoxTextColor.AutoSize = true;
            this.checkBoxTextColor.Location = new System.Drawing.Point(12, 94);
            this.checkBoxTextColor.Name = "checkBoxTextColor";
            this.checkBoxTextColor.Size = new System.Drawing.Size(137, 17);
            this.checkBoxTextColor.TabIndex = 4;
            this.checkBoxTextColor.Text = "Use Specific Text Color";
            this.checkBoxTextColor.UseVisualStyleBackColor = true;
            this.checkBoxTextColor.CheckedChanged += new System.EventHandler(this.checkBoxTextColor_CheckedChanged);
            // 
            // checkBoxTraceColor
            // 
            this.checkBoxTraceColor.AutoSize = true;
            this.checkBoxTraceColor.Location = new System.Drawing.Point(12, 117);
            this.checkBoxTraceColor.Name = "checkBoxTraceColor";
            this.checkBoxTraceColor.Size = new System.Drawing.Size(144, 17);
            this.checkBoxTraceColor.TabIndex = 5;
            this.checkBoxTraceColor.Text = "Use Specific Trace Color";
            this.checkBoxTraceColor.UseVisualStyleBackColor = true;
            this.checkBoxTraceColor.CheckedChanged += new System.EventHandler(this.checkBoxTraceColor_CheckedChanged);
            // 
            // buttonTextColor
            // 
            this.buttonTextColor.Location = new System.Drawing.Point(196, 90);
            this.buttonTextColor.Name = "buttonTextColor";
            this.buttonTextColor.Size = new System.Drawing.Size(30, 23);
            this.buttonTextColor.TabIndex = 6;
            this.buttonTextColor.Text = "...";
            this.buttonTextColor.UseVisualStyleBackColor = true;
            this.buttonTextColor.Visible = false;
            this.buttonTextColor.Click += new System.EventHandler(this.buttonTextColor_Click);
            // 
            // buttonTraceColor
            // 
            this.buttonTraceColor.Location = new System.Drawing.Point(196, 113);
            this.buttonTraceColor.Name = "buttonTraceColor";
            this.buttonTraceColor.Size = new System.Drawing.Size(30, 23);
            this.buttonTraceColor.TabIndex = 7;
            this.buttonTraceColor.Text = "...";
            this.buttonTraceColor.UseVisualStyleBackColor = true;
            this.buttonTraceColor.Visible = false;
            this.buttonTraceColor.Click += new System.EventHandler(this.buttonTraceColor_Click);
            // 
            // panelTextColor
            // 
            this.panelTextColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelTextColor.Location = new System.Drawing.Point(173, 94);
            this.panelTextColor.Name = "panelTextColor";
            this.panelTextColor.Size = new System.Drawing.Size(17, 17);
            this.panelTextColor.TabIndex = 8;
            this.panelTextColor.Visible = false;
            // 
            // panelTraceColor
            // 
            this.panelTraceColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelTraceColor.Location = new System.Drawing.Point(173, 117);
            this.panelTraceColor.Name = "panelTraceColor";
            this.panelTraceColor.Size = new System.Drawing.Size(17, 17);
            this.panelTraceColor.TabIndex = 9;
            this.panelTraceColor.Visible = false;
            // 
            // colorDialog
            // 
            this.colorDialog.FullOpen = true;
            // 
            // TraceWatchOptionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelTraceColor);
            this.Controls.Add(this.panelTextColor);
            this.Controls.Add(this.buttonTraceColor);
            this.Controls.Add(this.buttonTextColor);
            this.Controls.Add(this.checkBoxTraceColor);
            this.Controls.Add(this.checkBoxTextColor);
            this.Controls.Add(this.checkBoxShowBinaryView);
            this.Controls.Add(this.checkBoxAutoScale);
            this.Controls.Add(this.checkBoxShowGrid);
            this.Controls.Add(this.labelOverview);
            this.Name = "TraceWatchOptionControl";
            this.Size = new System.Drawing.Size(464, 328);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelOverview;
        private System.Windows.Forms.CheckBox checkBoxShowGrid;
        private System.Windows.Forms.CheckBox checkBoxAutoScale;
        private System.Windows.Forms.CheckBox checkBoxShowBinaryView;
        private System.Windows.Forms.CheckBox checkBoxTextColor;
        private System.Windows.Forms.CheckBox checkBoxTraceColor;
        private Button buttonTextColor;
        private Button buttonTraceColor;
        private Panel panelTextColor;
        private Panel panelTraceColor;
        private ColorDialog colorDialog;
    }
}
