/*
 * Lets the user view and edit four communications timeouts held in the static
 * ExternalTimeoutValues. The spinners show seconds, while the store keeps milliseconds.
 * ReloadUiValues copies the stored values into the spinners when the control loads and after a
 * reset to defaults. Save copies the spinner values back. Apart from the reset button, which
 * replaces the stored values at once, nothing reaches the store until Save is called.
 */
using System;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using FenveZa.ElreVia.Comms.Properties;
using FenveZa.CommsServer;

namespace FenveZa.ElreVia.Comms.CommsEditor
{
    [TypeGuid("{F9D1A713-AC1B-4DA7-AC89-DB43218E19F2}")]
    [StorageVersion("1.9.3.3")]
    public class CommsTimeoutsOptionControl : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommsTimeoutsOptionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Save updated communications timeouts to ExternModule
        /// </summary>
        /// <param name="stMessage">Error Message</param>
        /// <param name="failedControl">Input Box</param>
        /// <returns>Success or failure of save process</returns>
        public bool Save(ref string stMessage, ref Control failedControl)
        {
            // Each spinner value in seconds is multiplied by 1000 and cast to int, which drops any
            // fraction of a millisecond; for example 2.5 seconds is stored as 2500. Nothing is
            // checked here, so the method always returns true and leaves stMessage and
            // failedControl unchanged.
            ExternalTimeoutValues.IdentifyTimeout =
                (int)(this.identifyTimeoutSpinner.Value * 1000);
            ExternalTimeoutValues.DriveConnectionTimeout =
                (int)(this.driveConnectionTimeoutSpinner.Value * 1000);
            ExternalTimeoutValues.MciConnectionTimeout =
                (int)(this.MciConnectionTimeoutSpinner.Value * 1000);
            ExternalTimeoutValues.MciPostDownloadTimeout =
                (int)(this.MciPostDownloadTimeoutSpinner.Value * 1000);
            return true;
        }

        /// <summary>
        /// Load current timeouts from the external dll when the control is loaded
        /// </summary>
        /// <param name="e">Standard argument for on load event</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Reading happens after base.OnLoad has raised the Load event, so the spinners show
            // the values current when the control is first loaded, not when it was constructed.
            ReloadUiValues();
        }

        /// <summary>
        /// Reset button callback
        /// </summary>
        /// <param name="sender">standard</param>
        /// <param name="e">standard</param>
        private void resetDefaultTimeouts_Click(object sender, EventArgs e)
        {
            // Defaults are written to the store before the reload so the spinners then display
            // them; they are stored at once, without waiting for Save.
            ExternalTimeoutValues.SetDefaultValues();
            ReloadUiValues();
        }

        /// <summary>
        /// Reload UI values from the external Dll
        /// </summary>
        private void ReloadUiValues()
        {
            // Casting to decimal before dividing keeps the fraction, so 2500 ms shows as 2.5
            // rather than 2. Setting a Value outside a spinner's range of 0 to 60 throws, so
            // stored timeouts must lie between 0 and 60000 ms.
            this.identifyTimeoutSpinner.Value =
                (decimal)ExternalTimeoutValues.IdentifyTimeout / 1000;
            this.driveConnectionTimeoutSpinner.Value =
                (decimal)ExternalTimeoutValues.DriveConnectionTimeout / 1000;
            this.MciConnectionTimeoutSpinner.Value =
                (decimal)ExternalTimeoutValues.MciConnectionTimeout / 1000;
            this.MciPostDownloadTimeoutSpinner.Value =
                (decimal)ExternalTimeoutValues.MciPostDownloadTimeout / 1000;
        }

        /// <summary>
        /// Disposing of the GUI
        /// </summary>
        /// <param name="disposing">Disposing of elements</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on managed disposal (disposing true); the
            // base call then disposes the child controls.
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
            this.identifyTimeoutLabel = new System.Windows.Forms.Label();
            this.driveConnectionTimeoutLabel = new System.Windows.Forms.Label();
            this.MciConnectionTimeoutLabel = new System.Windows.Forms.Label();
            this.MciPostDownloadTimeoutLabel = new System.Windows.Forms.Label();
            this.resetDefaultTimeouts = new System.Windows.Forms.Button();
            this.identifyTimeoutSpinner = new System.Windows.Forms.NumericUpDown();
            this.MciPostDownloadTimeoutSpinner = new System.Windows.Forms.NumericUpDown();
            this.MciConnectionTimeoutSpinner = new System.Windows.Forms.NumericUpDown();
            this.driveConnectionTimeoutSpinner = new System.Windows.Forms.NumericUpDown();
            this.identifyTimeoutUnits = new System.Windows.Forms.Label();
            this.onboardTimeoutUnits = new System.Windows.Forms.Label();
            this.MCiTimeoutUnits = new System.Windows.Forms.Label();
            this.MCiPostDownloadTimeoutUnits = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.identifyTimeoutSpinner)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MciPostDownloadTimeoutSpinner)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MciConnectionTimeoutSpinner)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.driveConnectionTimeoutSpinner)).BeginInit();
            this.SuspendLayout();
            // 
            // identifyTimeoutLabel
            // 
            this.identifyTimeoutLabel.Location = new System.Drawing.Point(3, 0);
            this.identifyTimeoutLabel.Name = "identifyTimeoutLabel";
            this.identifyTimeoutLabel.Size = new System.Drawing.Size(158, 22);
            this.identifyTimeoutLabel.TabIndex = 0;
            this.identifyTimeoutLabel.Text = "Identify Timeout:";
            this.identifyTimeoutLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // driveConnectionTimeoutLabel
            // 
            this.driveConnectionTimeoutLabel.Location = new System.Drawing.Point(3, 22);
            this.driveConnectionTimeoutLabel.Name = "driveConnectionTimeoutLabel";
            this.driveConnectionTimeoutLabel.Size = new System.Drawing.Size(158, 22);
            this.driveConnectionTimeoutLabel.TabIndex = 1;
            this.driveConnectionTimeoutLabel.Text = "Drive Connection Timeout:";
            this.driveConnectionTimeoutLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MciConnectionTimeoutLabel
            // 
            this.MciConnectionTimeoutLabel.Location = new System.Drawing.Point(3, 44);
            this.MciConnectionTimeoutLabel.Name = "MciConnectionTimeoutLabel";
            this.MciConnectionTimeoutLabel.Size = new System.Drawing.Size(158, 22);
            this.MciConnectionTimeoutLabel.TabIndex = 2;
            this.MciConnectionTimeoutLabel.Text = "MCi Connection Timeout:";
            this.MciConnectionTimeoutLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MciPostDownloadTimeoutLabel
            // 
            this.MciPostDownloadTimeoutLabel.Location = new System.Drawing.Point(3, 66);
            this.MciPostDownloadTimeoutLabel.Name = "MciPostDownloadTimeoutLabel";
            this.MciPostDownloadTimeoutLabel.Size = new System.Drawing.Size(158, 22);
            this.MciPostDownloadTimeoutLabel.TabIndex = 3;
            this.MciPostDownloadTimeoutLabel.Text = "MCi Post Download Timeout:";
            this.MciPostDownloadTimeoutLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // resetDefaultTimeouts
            // 
            this.resetDefaultTimeouts.Location = new System.Drawing.Point(354, 302);
            this.resetDefaultTimeouts.Name = "resetDefaultTimeouts";
            this.resetDefaultTimeouts.Size = new System.Drawing.Size(107, 23);
            this.resetDefaultTimeouts.TabIndex = 8;
            this.resetDefaultTimeouts.Text = "Reset to Defaults";
            this.resetDefaultTimeouts.UseVisualStyleBackColor = true;
            this.resetDefaultTimeouts.Click += new System.EventHandler(this.resetDefaultTimeouts_Click);
            // 
            // identifyTimeoutSpinner
            // 
            this.identifyTimeoutSpinner.DecimalPlaces = 1;
            this.identifyTimeoutSpinner.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.identifyTimeoutSpinner.Location = new System.Drawing.Point(167, 3);
            this.identifyTimeoutSpinner.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.identifyTimeoutSpinner.Name = "identifyTimeoutSpinner";
            this.identifyTimeoutSpinner.Size = new System.Drawing.Size(78, 20);
            this.identifyTimeoutSpinner.TabIndex = 4;
            // 
            // MciPostDownloadTimeoutSpinner
            // 
            this.MciPostDownloadTimeoutSpinner.DecimalPlaces = 1;
            this.MciPostDownloadTimeoutSpinner.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.MciPostDownloadTimeoutSpinner.Location = new System.Drawing.Point(167, 69);
            this.MciPostDownloadTimeoutSpinner.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.MciPostDownloadTimeoutSpinner.Name = "MciPostDownloadTimeoutSpinner";
            this.MciPostDownloadTimeoutSpinner.Size = new System.Drawing.Size(78, 20);
            this.MciPostDownloadTimeoutSpinner.TabIndex = 7;
            // 
            // MciConnectionTimeoutSpinner
            // 
            this.MciConnectionTimeoutSpinner.DecimalPlaces = 1;
            this.MciConnectionTimeoutSpinner.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.MciConnectionTimeoutSpinner.Location = new System.Drawing.Point(167, 47);
            this.MciConnectionTimeoutSpinner.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.MciConnectionTimeoutSpinner.Name = "MciConnectionTimeoutSpinner";
            this.MciConnectionTimeoutSpinner.Size = new System.Drawing.Size(78, 20);
            this.MciConnectionTimeoutSpinner.TabIndex = 6;
            // 
            // driveConnectionTimeoutSpinner
            // 
            this.driveConnectionTimeoutSpinner.DecimalPlaces = 1;
            this.driveConnectionTimeoutSpinner.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.driveConnectionTimeoutSpinner.Location = new System.Drawing.Point(167, 25);
            this.driveConnectionTimeoutSpinner.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.driveConnectionTimeoutSpinner.Name = "driveConnectionTimeoutSpinner";
            this.driveConnectionTimeoutSpinner.Size = new System.Drawing.Size(78, 20);
            this.driveConnectionTimeoutSpinner.TabIndex = 5;
            // 
            // identifyTimeoutUnits
            // 
            this.identifyTimeoutUnits.Location = new System.Drawing.Point(251, 3);
            this.identifyTimeoutUnits.Name = "identifyTimeoutUnits";
            this.identifyTimeoutUnits.Size = new System.Drawing.Size(51, 20);
            this.identifyTimeoutUnits.TabIndex = 13;
            this.identifyTimeoutUnits.Text = "Seconds";
            this.identifyTimeoutUnits.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // onboardTimeoutUnits
            // 
            this.onboardTimeoutUnits.Location = new System.Drawing.Point(251, 25);
            this.onboardTimeoutUnits.Name = "onboardTimeoutUnits";
            this.onboardTimeoutUnits.Size = new System.Drawing.Size(51, 20);
            this.onboardTimeoutUnits.TabIndex = 14;
            this.onboardTimeoutUnits.Text = "Seconds";
            this.onboardTimeoutUnits.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MCiTimeoutUnits
            // 
            this.MCiTimeoutUnits.Location = new System.Drawing.Point(251, 47);
            this.MCiTimeoutUnits.Name = "MCiTimeoutUnits";
            this.MCiTimeoutUnits.Size = new System.Drawing.Size(51, 20);
            this.MCiTimeoutUnits.TabIndex = 15;
            this.MCiTimeoutUnits.Text = "Seconds";
            this.MCiTimeoutUnits.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MCiPostDownloadTimeoutUnits
            // 
            this.MCiPostDownloadTimeoutUnits.Location = new System.Drawing.Point(251, 69);
            this.MCiPostDownloadTimeoutUnits.Name = "MCiPostDownloadTimeoutUnits";
            this.MCiPostDownloadTimeoutUnits.Size = new System.Drawing.Size(51, 20);
            this.MCiPostDownloadTimeoutUnits.TabIndex = 16;
            this.MCiPostDownloadTimeoutUnits.Text = "Seconds";
            this.MCiPostDownloadTimeoutUnits.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // CommsTimeoutsOptionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MCiPostDownloadTimeoutUnits);
            this.Controls.Add(this.MCiTimeoutUnits);
            this.Controls.Add(this.onboardTimeoutUnits);
            this.Controls.Add(this.identifyTimeoutUnits);
            this.Controls.Add(this.driveConnectionTimeoutSpinner);
            this.Controls.Add(this.identifyTimeoutSpinner);
            this.Controls.Add(this.MciConnectionTimeoutSpinner);
            this.Controls.Add(this.MciPostDownloadTimeoutSpinner);
            this.Controls.Add(this.resetDefaultTimeouts);
            this.Controls.Add(this.MciPostDownloadTimeoutLabel);
            this.Controls.Add(this.MciConnectionTimeoutLabel);
            this.Controls.Add(this.driveConnectionTimeoutLabel);
            this.Controls.Add(this.identifyTimeoutLabel);
            this.Name = "CommsTimeoutsOptionControl";
            this.Size = new System.Drawing.Size(464, 328);
            ((System.ComponentModel.ISupportInitialize)(this.identifyTimeoutSpinner)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MciPostDownloadTimeoutSpinner)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MciConnectionTimeoutSpinner)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.driveConnectionTimeoutSpinner)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label identifyTimeoutLabel;
        private System.Windows.Forms.Label driveConnectionTimeoutLabel;
        private System.Windows.Forms.Label MciConnectionTimeoutLabel;
        private System.Windows.Forms.Label MciPostDownloadTimeoutLabel;
        private System.Windows.Forms.Button resetDefaultTimeouts;
        /// <summary>
        /// Spinners show seconds with one decimal place and a maximum of 60, matching the Seconds
        /// labels placed beside them.
        /// </summary>
        private System.Windows.Forms.NumericUpDown identifyTimeoutSpinner;
        private System.Windows.Forms.NumericUpDown MciPostDownloadTimeoutSpinner;
        private System.Windows.Forms.NumericUpDown MciConnectionTimeoutSpinner;
        private System.Windows.Forms.NumericUpDown driveConnectionTimeoutSpinner;
        private System.Windows.Forms.Label identifyTimeoutUnits;
        private System.Windows.Forms.Label onboardTimeoutUnits;
        private System.Windows.Forms.Label MCiTimeoutUnits;
        private System.Windows.Forms.Label MCiPostDownloadTimeoutUnits;
    }
}
