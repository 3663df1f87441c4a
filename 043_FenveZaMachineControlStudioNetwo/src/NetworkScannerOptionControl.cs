using FenveZa.Comms.UI.Views;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FenveZa.MachineControlStudio.NetworkScanner
{
    /// <summary>
    /// This class represents the Option Control for the network scanner.
    /// </summary>
    public class NetworkScannerOptionControl : UserControl
    {
        /// <summary>
        /// The network scanner user control.
        /// </summary>
        private DiscoverySettingsControl _discoverySettingsControl;

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkScannerOptionControl"/> class.
        /// </summary>
        public NetworkScannerOptionControl()
        {
            // The discovery control is created in the Load handler, not here, so Save must not run
            // before Load.
            this.InitializeComponent();
        }

        /// <summary>
        /// This method will save the settings.
        /// </summary>
        /// <param name="stMessage">Error message</param>
        /// <param name="failedControl">Control that failed to save</param>
        /// <returns>True or False</returns>
        public bool Save(ref string stMessage, ref Control failedControl)
        {
            // Save the network scanner options.
            NetworkScannerOptionsHelper.NetworkScannerSettings = _discoverySettingsControl.Settings;
            // Always reports success; stMessage and failedControl are left unchanged.
            return true;
        }

        /// <summary>
        /// Performing the event filter load.
        /// </summary>
        /// <param name="sender">Object sending the call</param>
        /// <param name="e">Event arguments.</param>
        private void NetworkScannerOptionControl_Load(object sender, EventArgs e)
        {
            // The WPF settings control is hosted through the ElementHost that InitializeComponent
            // docks to fill the page.
            _discoverySettingsControl = new DiscoverySettingsControl();
            _discoverySettingsControl.InitializeComponent();

            // Set the settings to the control.
            _discoverySettingsControl.Settings = NetworkScannerOptionsHelper.NetworkScannerSettings;

            // Set the host control.
            elementHostOptions.Child = _discoverySettingsControl;
        }

        #region Dispose and Initialisation

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the components container is disposed here; child controls are disposed by the
            // base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHostOptions = new System.Windows.Forms.Integration.ElementHost();
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // elementHostOptions
            // 
            this.elementHostOptions.BackColor = System.Drawing.SystemColors.Control;
            this.elementHostOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHostOptions.Location = new System.Drawing.Point(0, 52);
            this.elementHostOptions.Name = "elementHostOptions";
            this.elementHostOptions.Size = new System.Drawing.Size(464, 276);
            this.elementHostOptions.TabIndex = 0;
            this.elementHostOptions.Text = "Network Scanner Options";
            this.elementHostOptions.Child = null;
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(464, 52);
            this.panel1.TabIndex = 1;
            this.panel1.Visible = false;
            // 
            // NetworkScannerOptionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHostOptions);
            this.Controls.Add(this.panel1);
            this.Name = "NetworkScannerOptionControl";
            this.Size = new System.Drawing.Size(464, 328);
            this.Load += new System.EventHandler(this.NetworkScannerOptionControl_Load);
            this.ResumeLayout(false);
        }

        #endregion Dispose and Initialisation

        /// <summary>
        /// The UI element host.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost elementHostOptions;

        /// <summary>
        /// A hidden 52-pixel top panel that shifts the hosted settings control down.
        /// </summary>
        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// The container UI component of the NS option control.
        /// </summary>
        private IContainer components;
    }
}
