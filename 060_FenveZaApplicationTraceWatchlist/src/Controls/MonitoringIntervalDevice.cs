/*
 * A one-row control that shows a device name, a spinner for a monitoring interval limited to 10
 * through 1000 with an "ms" label, and keeps the device's Guid with the chosen interval for
 * whoever reads them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace FenveZa.Application.TraceWatchlist.Controls
{
    internal class MonitoringIntervalDevice : UserControl
    {
        private IContainer components;
        private Label labelDevice;
        private NumericUpDown spinnerMonitoringInterval;
        private Label labelUnits;

        internal Guid DeviceId { get; }

        internal int Interval { get; private set; }

        internal MonitoringIntervalDevice(string deviceName, Guid deviceId, int initialInterval)
        {
            DeviceId = deviceId;

            InitializeComponent();

            labelDevice.Text = deviceName;
            // Interval is set before the spinner, and the spinner's ValueChanged handler is
            // already wired, so both end up equal; a value outside 10..1000 makes NumericUpDown
            // throw here.
            spinnerMonitoringInterval.Value = Interval = initialInterval;
        }

        internal void SetLoggedInLabel()
        {
            // The suffix is appended on every call, so calling this twice shows it twice.
            labelDevice.Text += " (logged in)";
        }

        private void spinnerMonitoringInterval_ValueChanged(object sender, EventArgs e)
        {
            // After construction, this handler is the only place Interval changes.
            Interval = (int) spinnerMonitoringInterval.Value;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            labelDevice = new Label();
            spinnerMonitoringInterval = new NumericUpDown();
            labelUnits = new Label();
            ((ISupportInitialize)spinnerMonitoringInterval).BeginInit();
            SuspendLayout();
            // 
            // labelDevice
            // 
            labelDevice.AutoSize = true;
            labelDevice.Dock = DockStyle.Left;
            labelDevice.Location = new Point(0, 1);
            labelDevice.Name = "labelDevice";
            labelDevice.Padding = new Padding(0, 3, 5, 0);
            labelDevice.Size = new Size(52, 16);
            labelDevice.TabIndex = 0;
            labelDevice.Text = "[Device]";
            // 
            // spinnerMonitoringInterval
            // 
            spinnerMonitoringInterval.Dock = DockStyle.Right;
            spinnerMonitoringInterval.Location = new Point(69, 1);
            spinnerMonitoringInterval.Maximum = new decimal(new int[]
                                                        {
                                                            1000,
                                                            0,
                                                            0,
                                                            0
                                                        });
            spinnerMonitoringInterval.Minimum = new decimal(new int[]
                                                        {
                                                            10,
                                                            0,
                                                            0,
                                                            0
                                                        });
            spinnerMonitoringInterval.Name = "spinnerMonitoringInterval";
            spinnerMonitoringInterval.Size = new Size(59, 20);
            spinnerMonitoringInterval.TabIndex = 1;
            spinnerMonitoringInterval.Value = new decimal(new int[]
                                                  {
                                                      10,
                                                      0,
                                                      0,
                                                      0
                                                  });
            spinnerMonitoringInterval.ValueChanged += new EventHandler(spinnerMonitoringInterval_ValueChanged);
            // 
            // labelUnits
            // 
            labelUnits.AutoSize = true;
            labelUnits.Dock = DockStyle.Right;
            labelUnits.Location = new Point(128, 1);
            labelUnits.Name = "labelUnits";
            labelUnits.Padding = new Padding(2, 4, 0, 0);
            labelUnits.Size = new Size(22, 17);
            labelUnits.TabIndex = 2;
            labelUnits.Text = "ms";
            // 
            // MonitoringIntervalDevice
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            Controls.Add(spinnerMonitoringInterval);
            Controls.Add(labelUnits);
            Controls.Add(labelDevice);
            MinimumSize = new Size(0, 22);
            Name = "MonitoringIntervalDevice";
            Padding = new Padding(0, 1, 0, 0);
            Size = new Size(150, 22);
            ((ISupportInitialize)spinnerMonitoringInterval).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
