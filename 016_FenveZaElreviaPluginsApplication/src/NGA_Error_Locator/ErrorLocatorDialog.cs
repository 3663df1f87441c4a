/*
 * Provides an in-window panel where the user enters a memory area and an offset, reporting the
 * choice through the ErrorLocatorResult event. Find in Application raises the event with both
 * values and HasResult true, Cancel raises it with HasResult false, and the host acts on either.
 * The panel centers itself in its parent form, shows the device above the active application,
 * disables input unless that application is a NextGenApplicationsModule, and can be dragged by its
 * top strip.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using FenveZa.ElreVia.Comms;
using FenveZa.MachineControlStudio.Common.Helpers;
using _3S.ElreVia.Core;
using FenveZa.MachineControlStudio.Common;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.NGA_Error_Locator
{
    public class ErrorLocatorDialog : UserControl
    {
        // Needed to allow control to be dragged by mouse across the MCi screen
        private Point _dragStart;
        private bool _dragging;
        private IContainer components;
        private Label labelActiveDevice;
        private Label labelDevice;
        private Panel devicePanel;
        private Label labelSeparator;
        private Panel memEntryPanel;
        private Label labelMemoryArea;
        private Label label1;
        private FlowLayoutPanel buttonsFLPanel;
        private Button cancelButton;
        private Button findCode;
        private NumericUpDown offsetValue;
        private NumericUpDown memoryAreaValue;
        private Guid _activeAppId => APEnvironment.PrimaryProject.ActiveApplication;

        public event EventHandler<ErrorLocatorResultEventArgs> ErrorLocatorResult;

        /// <summary>
        /// Location is computed after InitializeComponent, so Width and Height are the designed 401
        /// by 149; in a 1001 by 600 parent the panel sits at (300, 226).
        /// </summary>
        public ErrorLocatorDialog(Form parentForm)
        {
            Parent = parentForm ?? throw new NullReferenceException("Parent form returned null for MCi Error Locator dialog");
            IDeviceObject deviceObject = ProjectHelper.FindObjectAbove<IDeviceObject>(_activeAppId);

            InitializeComponent();

            labelDevice.Text = deviceObject?.MetaObject.Name ?? string.Empty;
            Location = new Point((Parent.Width / 2) - (Width / 2), (Parent.Height / 2) - (Height / 2));

            bool isBootApp = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().IsActiveApplicationType(CTProgramImageType.NextGenApplicationsModule);

            // Outside a NextGenApplicationsModule, only Cancel stays enabled.
            if (!isBootApp)
            {
                offsetValue.Enabled  = findCode.Enabled = memoryAreaValue.Enabled = false;
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            OnErrorLocatorResult(new ErrorLocatorResultEventArgs());
        }

        private void findCode_Click(object sender, EventArgs e)
        {
            try
            {
                // Convert.ToInt16 and ToInt32 throw OverflowException for values that do not fit;
                // the memory area field keeps the default NumericUpDown maximum of 100, while the
                // offset allows up to Int32.MaxValue.
                short memArea = Convert.ToInt16(memoryAreaValue.Value);
                int offset = Convert.ToInt32(offsetValue.Value);
                OnErrorLocatorResult(new ErrorLocatorResultEventArgs(memArea, offset));
            }
            catch
            {
                // No error reporting. If an exception happens, it implies the value input is incorrect
                // Do not notify with ErrorLocatorResult - this will close the Error Locator without providing further information
                new ErrorLocatorResultEventArgs();
            }
        }

        private void OnErrorLocatorResult(ErrorLocatorResultEventArgs e)
        {
            ErrorLocatorResult?.Invoke(this, e);
        }

        private void devicePanel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _dragging = true;
                _dragStart = e.Location;
            }
        }

        private void devicePanel_MouseMove(object sender, MouseEventArgs e)
        {
            if(_dragging)
            {
                // Mouse coordinates are relative to the panel, so the distance from the grab point
                // moves the control. Grabbing at (50, 10) and moving to (60, 12) with Left 300 and
                // Top 100 gives (310, 102); both coordinates are clamped at 0.
                Location = new Point(Math.Max(0, e.X + Left - _dragStart.X), Math.Max(0, e.Y + Top - _dragStart.Y));
            }
        }

        private void devicePanel_MouseUp(object sender, MouseEventArgs e)
        {
            _dragging = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Panels docked Top are stacked starting from the last one added, so devicePanel ends up
        /// at the top, followed by the separator, the entry fields and the buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelActiveDevice = new System.Windows.Forms.Label();
            this.labelDevice = new System.Windows.Forms.Label();
            this.devicePanel = new System.Windows.Forms.Panel();
            this.labelSeparator = new System.Windows.Forms.Label();
            this.memEntryPanel = new System.Windows.Forms.Panel();
            this.offsetValue = new System.Windows.Forms.NumericUpDown();
            this.memoryAreaValue = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.labelMemoryArea = new System.Windows.Forms.Label();
            this.buttonsFLPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.findCode = new System.Windows.Forms.Button();
            this.devicePanel.SuspendLayout();
            this.memEntryPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.offsetValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoryAreaValue)).BeginInit();
            this.buttonsFLPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelActiveDevice
            // 
            this.labelActiveDevice.AutoSize = true;
            this.labelActiveDevice.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelActiveDevice.Location = new System.Drawing.Point(10, 9);
            this.labelActiveDevice.Name = "labelActiveDevice";
            this.labelActiveDevice.Size = new System.Drawing.Size(108, 16);
            this.labelActiveDevice.TabIndex = 0;
            this.labelActiveDevice.Text = "Active Device:";
            // 
            // labelDevice
            // 
            this.labelDevice.AutoSize = true;
            this.labelDevice.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDevice.Location = new System.Drawing.Point(124, 9);
            this.labelDevice.Name = "labelDevice";
            this.labelDevice.Size = new System.Drawing.Size(45, 16);
            this.labelDevice.TabIndex = 1;
            this.labelDevice.Text = "None";
            // 
            // devicePanel
            // 
            this.devicePanel.Controls.Add(this.labelActiveDevice);
            this.devicePanel.Controls.Add(this.labelDevice);
            this.devicePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.devicePanel.Location = new System.Drawing.Point(0, 0);
            this.devicePanel.Name = "devicePanel";
            this.devicePanel.Size = new System.Drawing.Size(401, 35);
            this.devicePanel.TabIndex = 2;
            this.devicePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.devicePanel_MouseDown);
            this.devicePanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.devicePanel_MouseMove);
            this.devicePanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.devicePanel_MouseUp);
            // 
            // labelSeparator
            // 
            this.labelSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelSeparator.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelSeparator.Location = new System.Drawing.Point(0, 35);
            this.labelSeparator.Name = "labelSeparator";
            this.labelSeparator.Size = new System.Drawing.Size(401, 2);
            this.labelSeparator.TabIndex = 3;
            // 
            // memEntryPanel
            // 
            this.memEntryPanel.Controls.Add(this.offsetValue);
            this.memEntryPanel.Controls.Add(this.memoryAreaValue);
            this.memEntryPanel.Controls.Add(this.label1);
            this.memEntryPanel.Controls.Add(this.labelMemoryArea);
            this.memEntryPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.memEntryPanel.Location = new System.Drawing.Point(0, 37);
            this.memEntryPanel.Name = "memEntryPanel";
            this.memEntryPanel.Size = new System.Drawing.Size(401, 79);
            this.memEntryPanel.TabIndex = 4;
            // 
            // offsetValue
            // 
            this.offsetValue.Location = new System.Drawing.Point(105, 42);
            this.offsetValue.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.offsetValue.Name = "offsetValue";
            this.offsetValue.Size = new System.Drawing.Size(73, 20);
            this.offsetValue.TabIndex = 5;
            // 
            // memoryAreaValue
            // 
            this.memoryAreaValue.Location = new System.Drawing.Point(105, 10);
            this.memoryAreaValue.Name = "memoryAreaValue";
            this.memoryAreaValue.Size = new System.Drawing.Size(73, 20);
            this.memoryAreaValue.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(10, 42);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(42, 16);
            this.label1.TabIndex = 2;
            this.label1.Text = "Offset";
            // 
            // labelMemoryArea
            // 
            this.labelMemoryArea.AutoSize = true;
            this.labelMemoryArea.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelMemoryArea.Location = new System.Drawing.Point(10, 10);
            this.labelMemoryArea.Name = "labelMemoryArea";
            this.labelMemoryArea.Size = new System.Drawing.Size(89, 16);
            this.labelMemoryArea.TabIndex = 0;
            this.labelMemoryArea.Text = "Memory Area";
            // 
            // buttonsFLPanel
            // 
            this.buttonsFLPanel.Controls.Add(this.cancelButton);
            this.buttonsFLPanel.Controls.Add(this.findCode);
            this.buttonsFLPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonsFLPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.buttonsFLPanel.Location = new System.Drawing.Point(0, 116);
            this.buttonsFLPanel.Name = "buttonsFLPanel";
            this.buttonsFLPanel.Size = new System.Drawing.Size(401, 30);
            this.buttonsFLPanel.TabIndex = 5;
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(321, 3);
            this.cancelButton.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // findCode
            // 
            this.findCode.Location = new System.Drawing.Point(193, 3);
            this.findCode.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
            this.findCode.Name = "findCode";
            this.findCode.Size = new System.Drawing.Size(120, 23);
            this.findCode.TabIndex = 0;
            this.findCode.Text = "Find in Application";
            this.findCode.UseVisualStyleBackColor = true;
            this.findCode.Click += new System.EventHandler(this.findCode_Click);
            // 
            // ErrorLocatorDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.buttonsFLPanel);
            this.Controls.Add(this.memEntryPanel);
            this.Controls.Add(this.labelSeparator);
            this.Controls.Add(this.devicePanel);
            this.Name = "ErrorLocatorDialog";
            this.Size = new System.Drawing.Size(401, 149);
            this.devicePanel.ResumeLayout(false);
            this.devicePanel.PerformLayout();
            this.memEntryPanel.ResumeLayout(false);
            this.memEntryPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.offsetValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoryAreaValue)).EndInit();
            this.buttonsFLPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
