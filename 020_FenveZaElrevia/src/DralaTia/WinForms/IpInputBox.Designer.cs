using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenveZa.ElreVia.DralaTia.WinForms
{
    partial class IpInputBox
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
            this.p1 = new System.Windows.Forms.TextBox();
            this.p2 = new System.Windows.Forms.TextBox();
            this.p3 = new System.Windows.Forms.TextBox();
            this.p4 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();            // 
            // p1
            // 
            this.p1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.p1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.p1.Location = new System.Drawing.Point(3, 3);
            this.p1.Margin = new System.Windows.Forms.Padding(0);
            this.p1.MaxLength = 3;
            this.p1.Name = "p1";
            this.p1.Size = new System.Drawing.Size(23, 13);
            this.p1.TabIndex = 0;
            this.p1.Text = "0";
            this.p1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // p2
            // 
            this.p2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.p2.Location = new System.Drawing.Point(28, 3);
            this.p2.Margin = new System.Windows.Forms.Padding(0);
            this.p2.MaxLength = 3;
            this.p2.Name = "p2";
            this.p2.Size = new System.Drawing.Size(23, 13);
            this.p2.TabIndex = 1;
            this.p2.Text = "0";
            this.p2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // p3
            // 
            this.p3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.p3.Location = new System.Drawing.Point(53, 3);
            this.p3.Margin = new System.Windows.Forms.Padding(0);
            this.p3.MaxLength = 3;
            this.p3.Name = "p3";
            this.p3.Size = new System.Drawing.Size(23, 13);
            this.p3.TabIndex = 2;
            this.p3.Text = "0";
            this.p3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // p4
            // 
            this.p4.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.p4.Location = new System.Drawing.Point(78, 3);
            this.p4.Margin = new System.Windows.Forms.Padding(0);
            this.p4.MaxLength = 3;
            this.p4.Name = "p4";
            this.p4.Size = new System.Drawing.Size(23, 13);
            this.p4.TabIndex = 3;
            this.p4.Text = "0";
            this.p4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // IpInputBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = global::FenveZa.ElreVia.DralaTia.Properties.Resources.IPInputBoxBgnd;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.Controls.Add(this.p4);
            this.Controls.Add(this.p3);
            this.Controls.Add(this.p2);
            this.Controls.Add(this.p1);
            this.DoubleBuffered = true;
            this.Name = "IpInputBox";
            this.Size = new System.Drawing.Size(104, 19);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private TextBox p1;
        private TextBox p2;
        private TextBox p3;
        private TextBox p4;
    }
}
