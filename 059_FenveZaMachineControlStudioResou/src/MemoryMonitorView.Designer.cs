using FenveZa.Elrevia.Common.CustomControls;
using FenveZa.MachineControlStudio.ResourceMonitor.Properties;

namespace FenveZa.MachineControlStudio.ResourceMonitor
{
    public sealed partial class MemoryMonitorView
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelCharts;
        private System.Windows.Forms.Panel panelContents;
        private LinkLabelEx linkLabelExUpdateNotification;
        private LinkLabelEx linkLabelExRamWarningNotification;
        private LinkLabelEx linkLabelExOnlineNotification;
        private LinkLabelEx linkLabelExMemoryWarningNotification;
        private System.Windows.Forms.Timer _deferredUpdateTimer;
        private System.Windows.Forms.ComboBox comboBoxDevices;
        private System.Windows.Forms.Timer timerCheckNotifications;
        private LabelEx labelExNoProjectLoaded;
        private System.Windows.Forms.ToolTip toolTipProvider;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MemoryMonitorView));
            this.panelCharts = new System.Windows.Forms.Panel();
            this.panelContents = new System.Windows.Forms.Panel();
            this.linkLabelExUpdateNotification = new LinkLabelEx();
            this.linkLabelExRamWarningNotification = new LinkLabelEx();
            this.linkLabelExOnlineNotification = new LinkLabelEx();
            this.linkLabelExMemoryWarningNotification = new LinkLabelEx();
            this._deferredUpdateTimer = new System.Windows.Forms.Timer(this.components);
            this.comboBoxDevices = new System.Windows.Forms.ComboBox();
            this.timerCheckNotifications = new System.Windows.Forms.Timer(this.components);
            this.toolTipProvider = new System.Windows.Forms.ToolTip(this.components);
            this.labelExNoProjectLoaded = new LabelEx();
            this.panelContents.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxDevices
            // 
            this.comboBoxDevices.Dock = System.Windows.Forms.DockStyle.Top;
            this.comboBoxDevices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDevices.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.comboBoxDevices.FormattingEnabled = true;
            this.comboBoxDevices.Location = new System.Drawing.Point(0, 0);
            this.comboBoxDevices.Name = "comboBoxDevices";
            this.comboBoxDevices.Size = new System.Drawing.Size(435, 21);
            this.comboBoxDevices.TabIndex = 0;
            this.comboBoxDevices.SelectedIndexChanged += new System.EventHandler(this.ComboBoxDevices_SelectedIndexChanged);
            // 
            // timerCheckNotifications
            // 
            this.timerCheckNotifications.Interval = 1000;
            this.timerCheckNotifications.Tick += new System.EventHandler(this.TimerCheckNotifications_Tick);
            // 
            // labelExNoProjectLoaded
            // 
            this.labelExNoProjectLoaded.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.labelExNoProjectLoaded.BackColor = System.Drawing.Color.WhiteSmoke;
            this.labelExNoProjectLoaded.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.labelExNoProjectLoaded.ForeColor = System.Drawing.Color.FromArgb(100, 100, 100);
            this.labelExNoProjectLoaded.Location = new System.Drawing.Point(0, 0);
            this.labelExNoProjectLoaded.Name = "labelExNoProjectLoaded";
            this.labelExNoProjectLoaded.Padding = new System.Windows.Forms.Padding(0, 25, 0, 0);
            this.labelExNoProjectLoaded.Size = new System.Drawing.Size(435, 637);
            this.labelExNoProjectLoaded.TabIndex = 12;
            this.labelExNoProjectLoaded.Text = "No project loaded";
            this.labelExNoProjectLoaded.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolTipProvider.SetToolTip(this.labelExNoProjectLoaded, "No project loaded");
            // 
            // panelCharts
            // 
            this.panelCharts.AutoScroll = true;
            this.panelCharts.AutoSize = true;
            this.panelCharts.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelCharts.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panelCharts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelCharts.Location = new System.Drawing.Point(0, 0);
            this.panelCharts.Name = "panelCharts";
            this.panelCharts.Size = new System.Drawing.Size(435, 428);
            this.panelCharts.TabIndex = 1;
            // 
            // panelContents
            // 
            this.panelContents.AutoScroll = true;
            this.panelContents.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panelContents.Controls.Add(this.panelCharts);
            this.panelContents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContents.Location = new System.Drawing.Point(0, 188);
            this.panelContents.Name = "panelContents";
            this.panelContents.Size = new System.Drawing.Size(435, 428);
            this.panelContents.TabIndex = 16;
            // 
            // linkLabelExUpdateNotification
            // 
            this.linkLabelExUpdateNotification.ActiveLinkColor = System.Drawing.Color.DodgerBlue;
            this.linkLabelExUpdateNotification.AutoEllipsis = true;
            this.linkLabelExUpdateNotification.AutoSize = true;
            this.linkLabelExUpdateNotification.BackColor = System.Drawing.Color.Transparent;
            this.linkLabelExUpdateNotification.Dock = System.Windows.Forms.DockStyle.Top;
            this.linkLabelExUpdateNotification.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.linkLabelExUpdateNotification.Image = (System.Drawing.Image)resources.GetObject("linkLabelExUpdateNotification.Image");
            this.linkLabelExUpdateNotification.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.linkLabelExUpdateNotification.LinkArea = new System.Windows.Forms.LinkArea(0, 23);
            this.linkLabelExUpdateNotification.LinkColor = System.Drawing.Color.DodgerBlue;
            this.linkLabelExUpdateNotification.Location = new System.Drawing.Point(0, 80);
            this.linkLabelExUpdateNotification.MaximumSize = new System.Drawing.Size(200, 66);
            this.linkLabelExUpdateNotification.Name = "linkLabelExUpdateNotification";
            this.linkLabelExUpdateNotification.Padding = new System.Windows.Forms.Padding(20, 5, 10, 5);
            this.linkLabelExUpdateNotification.Size = new System.Drawing.Size(198, 63);
            this.linkLabelExUpdateNotification.TabIndex = 17;
            this.linkLabelExUpdateNotification.TabStop = true;
            this.linkLabelExUpdateNotification.Text = "Build and Generate code for all applications on this device to refresh usage information.";
            this.linkLabelExUpdateNotification.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.linkLabelExUpdateNotification.UseCompatibleTextRendering = true;
            this.linkLabelExUpdateNotification.Visible = false;
            this.linkLabelExUpdateNotification.VisitedLinkColor = System.Drawing.Color.DodgerBlue;
            this.linkLabelExUpdateNotification.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelExUpdateNotification_LinkClicked);
            // 
            // linkLabelExRamWarningNotification
            // 
            this.linkLabelExRamWarningNotification.ActiveLinkColor = System.Drawing.Color.DodgerBlue;
            this.linkLabelExRamWarningNotification.AutoEllipsis = true;
            this.linkLabelExRamWarningNotification.AutoSize = true;
            this.linkLabelExRamWarningNotification.BackColor = System.Drawing.Color.Transparent;
            this.linkLabelExRamWarningNotification.Dock = System.Windows.Forms.DockStyle.Top;
            this.linkLabelExRamWarningNotification.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.linkLabelExRamWarningNotification.Image = Resources.StatusAnnotations_Warning_16xLG_color;
            this.linkLabelExRamWarningNotification.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.linkLabelExRamWarningNotification.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.linkLabelExRamWarningNotification.LinkColor = System.Drawing.Color.DodgerBlue;
            this.linkLabelExRamWarningNotification.Location = new System.Drawing.Point(0, 40);
            this.linkLabelExRamWarningNotification.MaximumSize = new System.Drawing.Size(200, 44);
            this.linkLabelExRamWarningNotification.Name = "linkLabelExRamWarningNotification";
            this.linkLabelExRamWarningNotification.Padding = new System.Windows.Forms.Padding(20, 5, 10, 5);
            this.linkLabelExRamWarningNotification.Size = new System.Drawing.Size(167, 40);
            this.linkLabelExRamWarningNotification.TabIndex = 19;
            this.linkLabelExRamWarningNotification.Text = "Data memory usage has exceeded 95%.";
            this.linkLabelExRamWarningNotification.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.linkLabelExRamWarningNotification.Visible = false;
            this.linkLabelExRamWarningNotification.VisitedLinkColor = System.Drawing.Color.DodgerBlue;
            this.linkLabelExRamWarningNotification.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelExOnlineNotification_LinkClicked);
            // 
            // linkLabelExOnlineNotification
            // 
            this.linkLabelExOnlineNotification.ActiveLinkColor = System.Drawing.Color.DodgerBlue;
            this.linkLabelExOnlineNotification.AutoEllipsis = true;
            this.linkLabelExOnlineNotification.AutoSize = true;
            this.linkLabelExOnlineNotification.BackColor = System.Drawing.Color.Transparent;
            this.linkLabelExOnlineNotification.Dock = System.Windows.Forms.DockStyle.Top;
            this.linkLabelExOnlineNotification.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.linkLabelExOnlineNotification.Image = Resources.StatusAnnotations_Information_16xLG_color;
            this.linkLabelExOnlineNotification.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.linkLabelExOnlineNotification.LinkArea = new System.Windows.Forms.LinkArea(0, 22);
            this.linkLabelExOnlineNotification.LinkColor = System.Drawing.Color.DodgerBlue;
            this.linkLabelExOnlineNotification.Location = new System.Drawing.Point(0, 143);
            this.linkLabelExOnlineNotification.MaximumSize = new System.Drawing.Size(200, 45);
            this.linkLabelExOnlineNotification.Name = "linkLabelExOnlineNotification";
            this.linkLabelExOnlineNotification.Padding = new System.Windows.Forms.Padding(20, 5, 10, 5);
            this.linkLabelExOnlineNotification.Size = new System.Drawing.Size(178, 45);
            this.linkLabelExOnlineNotification.TabIndex = 23;
            this.linkLabelExOnlineNotification.TabStop = true;
            this.linkLabelExOnlineNotification.Text = "Connect to this device for enhanced information.";
            this.linkLabelExOnlineNotification.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.linkLabelExOnlineNotification.UseCompatibleTextRendering = true;
            this.linkLabelExOnlineNotification.Visible = false;
            this.linkLabelExOnlineNotification.VisitedLinkColor = System.Drawing.Color.DodgerBlue;
            this.linkLabelExOnlineNotification.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelExOnlineNotification_LinkClicked);
            // 
            // linkLabelExMemoryWarningNotification
            // 
            this.linkLabelExMemoryWarningNotification.ActiveLinkColor = System.Drawing.Color.DodgerBlue;
            this.linkLabelExMemoryWarningNotification.AutoEllipsis = true;
            this.linkLabelExMemoryWarningNotification.AutoSize = true;
            this.linkLabelExMemoryWarningNotification.BackColor = System.Drawing.Color.Transparent;
            this.linkLabelExMemoryWarningNotification.Dock = System.Windows.Forms.DockStyle.Top;
            this.linkLabelExMemoryWarningNotification.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.linkLabelExMemoryWarningNotification.Image = Resources.StatusAnnotations_Warning_16xLG_color;
            this.linkLabelExMemoryWarningNotification.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.linkLabelExMemoryWarningNotification.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.linkLabelExMemoryWarningNotification.LinkColor = System.Drawing.Color.DodgerBlue;
            this.linkLabelExMemoryWarningNotification.Location = new System.Drawing.Point(0, 0);
            this.linkLabelExMemoryWarningNotification.MaximumSize = new System.Drawing.Size(200, 44);
            this.linkLabelExMemoryWarningNotification.Name = "linkLabelExMemoryWarningNotification";
            this.linkLabelExMemoryWarningNotification.Padding = new System.Windows.Forms.Padding(20, 5, 10, 5);
            this.linkLabelExMemoryWarningNotification.Size = new System.Drawing.Size(192, 40);
            this.linkLabelExMemoryWarningNotification.TabIndex = 24;
            this.linkLabelExMemoryWarningNotification.Text = "Memory usage has exceeded capacity.";
            this.linkLabelExMemoryWarningNotification.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.linkLabelExMemoryWarningNotification.Visible = false;
            this.linkLabelExMemoryWarningNotification.VisitedLinkColor = System.Drawing.Color.DodgerBlue;
            // 
            // _deferredUpdateTimer
            // 
            this._deferredUpdateTimer.Interval = 1500;
            // 
            // MemoryMonitorView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(253, 251, 172);
            this.Controls.Add(this.panelContents);
            this.Controls.Add(this.linkLabelExOnlineNotification);
            this.Controls.Add(this.linkLabelExUpdateNotification);
            this.Controls.Add(this.linkLabelExRamWarningNotification);
            this.Controls.Add(this.linkLabelExMemoryWarningNotification);
            this.Controls.Add(this.labelExNoProjectLoaded);
            this.Controls.Add(this.comboBoxDevices);
            this.MinimumSize = new System.Drawing.Size(40, 0);
            this.Name = "MemoryMonitorView";
            this.Size = new System.Drawing.Size(435, 616);
            this.SizeChanged += new System.EventHandler(this.MemoryMonitorView_SizeChanged);
            this.panelContents.ResumeLayout(false);
            this.panelContents.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
