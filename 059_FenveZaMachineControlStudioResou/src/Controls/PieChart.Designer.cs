using System.Windows.Forms;

using FenveZa.Elrevia.Common.CustomControls;

namespace FenveZa.MachineControlStudio.ResourceMonitor.Controls
{
    partial class PieChart : UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private PieChartGraphElement pieChartGraphElement;
        private Panel panelCaption;
        private Panel panelBreakdown;
        private LabelEx labelCaption1;
        private MetroImageButton metroImageButtonExpandCollapse;
        private LabelEx labelCaption2;
        private PictureBox pictureBoxInformation;
        private ToolTip toolTip;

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

        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PieChart));
            panelCaption = new Panel();
            labelCaption2 = new LabelEx();
            labelCaption1 = new LabelEx();
            metroImageButtonExpandCollapse = new MetroImageButton();
            pictureBoxInformation = new PictureBox();
            panelBreakdown = new Panel();
            toolTip = new ToolTip(components);
            pieChartGraphElement = new PieChartGraphElement();
            panelCaption.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxInformation).BeginInit();
            SuspendLayout();
            // 
            // panelCaption
            // 
            panelCaption.BackColor = System.Drawing.Color.Transparent;
            panelCaption.Controls.Add(labelCaption2);
            panelCaption.Controls.Add(labelCaption1);
            panelCaption.Controls.Add(metroImageButtonExpandCollapse);
            panelCaption.Controls.Add(pictureBoxInformation);
            panelCaption.Dock = DockStyle.Top;
            panelCaption.Location = new System.Drawing.Point(0, 270);
            panelCaption.Name = "panelCaption";
            panelCaption.Size = new System.Drawing.Size(476, 48);
            panelCaption.TabIndex = 1;
            // 
            // labelCaption2
            // 
            labelCaption2.AutoEllipsis = true;
            labelCaption2.Dock = DockStyle.Bottom;
            labelCaption2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            labelCaption2.ForeColor = System.Drawing.Color.DimGray;
            labelCaption2.Location = new System.Drawing.Point(32, 24);
            labelCaption2.Name = "labelCaption2";
            labelCaption2.Size = new System.Drawing.Size(412, 24);
            labelCaption2.TabIndex = 5;
            labelCaption2.Text = "XX available";
            labelCaption2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelCaption1
            // 
            labelCaption1.AutoEllipsis = true;
            labelCaption1.Dock = DockStyle.Top;
            labelCaption1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            labelCaption1.ForeColor = System.Drawing.Color.DimGray;
            labelCaption1.Location = new System.Drawing.Point(32, 0);
            labelCaption1.Name = "labelCaption1";
            labelCaption1.Size = new System.Drawing.Size(412, 24);
            labelCaption1.TabIndex = 0;
            labelCaption1.Text = "XX used";
            labelCaption1.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // metroImageButtonExpandCollapse
            // 
            metroImageButtonExpandCollapse.BackColor = System.Drawing.Color.Transparent;
            metroImageButtonExpandCollapse.ClickBackColor = System.Drawing.Color.DimGray;
            metroImageButtonExpandCollapse.ClickForeColor = System.Drawing.Color.White;
            metroImageButtonExpandCollapse.DisabledBackColor = System.Drawing.Color.Empty;
            metroImageButtonExpandCollapse.DisabledForeColor = System.Drawing.Color.Empty;
            metroImageButtonExpandCollapse.Dock = DockStyle.Right;
            metroImageButtonExpandCollapse.ForeColor = System.Drawing.Color.Black;
            metroImageButtonExpandCollapse.HoverBackColor = System.Drawing.Color.DodgerBlue;
            metroImageButtonExpandCollapse.HoverForeColor = System.Drawing.Color.White;
            metroImageButtonExpandCollapse.Image = Properties.Resources.black_white_android_expand;
            metroImageButtonExpandCollapse.Location = new System.Drawing.Point(444, 0);
            metroImageButtonExpandCollapse.Name = "metroImageButtonExpandCollapse";
            metroImageButtonExpandCollapse.Pulse = false;
            metroImageButtonExpandCollapse.Size = new System.Drawing.Size(32, 48);
            metroImageButtonExpandCollapse.Style = FenveZa.Elrevia.Common.CustomControls.MetroImageButtonStyle.Custom;
            metroImageButtonExpandCollapse.TabIndex = 4;
            toolTip.SetToolTip(metroImageButtonExpandCollapse, "Toggle whether to display a detailed memory usage breakdown.");
            metroImageButtonExpandCollapse.Visible = false;
            metroImageButtonExpandCollapse.Click += MetroImageButtonExpandCollapse_Click;
            // 
            // pictureBoxInformation
            // 
            pictureBoxInformation.Dock = DockStyle.Left;
            pictureBoxInformation.Location = new System.Drawing.Point(0, 0);
            pictureBoxInformation.Name = "pictureBoxInformation";
            pictureBoxInformation.Size = new System.Drawing.Size(32, 48);
            pictureBoxInformation.SizeMode = PictureBoxSizeMode.CenterImage;
            pictureBoxInformation.TabIndex = 7;
            pictureBoxInformation.TabStop = false;
            // 
            // panelBreakdown
            // 
            panelBreakdown.AutoSize = true;
            panelBreakdown.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panelBreakdown.BackColor = System.Drawing.Color.Transparent;
            panelBreakdown.Dock = DockStyle.Top;
            panelBreakdown.Location = new System.Drawing.Point(0, 318);
            panelBreakdown.Name = "panelBreakdown";
            panelBreakdown.Size = new System.Drawing.Size(476, 0);
            panelBreakdown.TabIndex = 2;
            // 
            // pieChartGraphElement
            // 
            pieChartGraphElement.Dock = DockStyle.Top;
            pieChartGraphElement.Location = new System.Drawing.Point(0, 20);
            pieChartGraphElement.MaximumSize = new System.Drawing.Size(0, 250);
            pieChartGraphElement.Name = "pieChartGraphElement";
            pieChartGraphElement.Padding = new Padding(5);
            pieChartGraphElement.PercentageCap = 0;
            pieChartGraphElement.Segments = null;
            pieChartGraphElement.SelectedIndex = -1;
            pieChartGraphElement.Size = new System.Drawing.Size(476, 250);
            pieChartGraphElement.TabIndex = 0;
            pieChartGraphElement.Text = "Graph";
            pieChartGraphElement.TotalValue = 0L;
            pieChartGraphElement.SelectedIndexChanged += PieChartGraphElement_SelectedIndexChanged;
            // 
            // PieChart
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panelBreakdown);
            Controls.Add(panelCaption);
            Controls.Add(pieChartGraphElement);
            Name = "PieChart";
            Padding = new Padding(0, 20, 0, 0);
            Size = new System.Drawing.Size(476, 608);
            SizeChanged += PieChart_SizeChanged;
            panelCaption.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pictureBoxInformation).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }
        #endregion
    }
}
