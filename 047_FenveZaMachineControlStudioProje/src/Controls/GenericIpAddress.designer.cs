namespace FenveZa.MachineControlStudio.ProjectWizards.Controls
{
    partial class GenericIpAddress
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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.addressPanel = new System.Windows.Forms.Panel();
            this.setAddressButton = new System.Windows.Forms.Button();
            this.ipAddressLab = new System.Windows.Forms.Label();
            this.addressPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // addressPanel
            // 
            this.addressPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.addressPanel.Controls.Add(this.setAddressButton);
            this.addressPanel.Controls.Add(this.ipAddressLab);
            this.addressPanel.Location = new System.Drawing.Point(0, 0);
            this.addressPanel.Name = "addressPanel";
            this.addressPanel.Size = new System.Drawing.Size(147, 21);
            this.addressPanel.TabIndex = 31;
            // 
            // setAddressButton
            // 
            this.setAddressButton.Location = new System.Drawing.Point(113, -1);
            this.setAddressButton.Name = "setAddressButton";
            this.setAddressButton.Size = new System.Drawing.Size(33, 22);
            this.setAddressButton.TabIndex = 1;
            this.setAddressButton.Text = "...";
            this.setAddressButton.UseVisualStyleBackColor = true;
            this.setAddressButton.Click += new System.EventHandler(this.setAddressButton_Click);
            // 
            // ipAddressLab
            // 
            this.ipAddressLab.AutoSize = true;
            this.ipAddressLab.Location = new System.Drawing.Point(3, 3);
            this.ipAddressLab.Name = "ipAddressLab";
            this.ipAddressLab.Size = new System.Drawing.Size(41, 13);
            this.ipAddressLab.TabIndex = 0;
            this.ipAddressLab.Text = "Not set";
            // 
            // GenericIpAddress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.addressPanel);
            this.Name = "GenericIpAddress";
            this.Size = new System.Drawing.Size(147, 21);
            this.addressPanel.ResumeLayout(false);
            this.addressPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel addressPanel;
        private System.Windows.Forms.Button setAddressButton;
        private System.Windows.Forms.Label ipAddressLab;
    }
}
