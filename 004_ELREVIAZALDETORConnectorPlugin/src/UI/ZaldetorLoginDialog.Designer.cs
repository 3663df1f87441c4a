using System;
using System.Windows.Forms;

namespace ELREVIA.ZALDETOR.Connector.Plugin.UI
{
    partial class ZaldetorLoginDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TableLayoutPanel _tlpMain;
        private System.Windows.Forms.FlowLayoutPanel _flpButtons;
        private System.Windows.Forms.Button _bCancel;
        private System.Windows.Forms.Button _bOk;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox _tbServerUrl;
        private TextBox _tbUsername;
        private System.Windows.Forms.TextBox _tbPassword;
        private System.Windows.Forms.CheckBox _cbSaveAuth;
        private System.Windows.Forms.ErrorProvider _errorProvider;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZaldetorLoginDialog));
            this._tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this._flpButtons = new System.Windows.Forms.FlowLayoutPanel();
            this._bCancel = new System.Windows.Forms.Button();
            this._bOk = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._tbServerUrl = new System.Windows.Forms.TextBox();
            this._tbUsername = new System.Windows.Forms.TextBox();
            this._tbPassword = new System.Windows.Forms.TextBox();
            this._cbSaveAuth = new System.Windows.Forms.CheckBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._tlpMain.SuspendLayout();
            this._flpButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _tlpMain
            // 
            resources.ApplyResources(this._tlpMain, "_tlpMain");
            this._tlpMain.Controls.Add(this._flpButtons, 0, 4);
            this._tlpMain.Controls.Add(this.label1, 0, 0);
            this._tlpMain.Controls.Add(this.label3, 0, 2);
            this._tlpMain.Controls.Add(this.label2, 0, 1);
            this._tlpMain.Controls.Add(this._tbServerUrl, 1, 0);
            this._tlpMain.Controls.Add(this._tbUsername, 1, 1);
            this._tlpMain.Controls.Add(this._tbPassword, 1, 2);
            this._tlpMain.Controls.Add(this._cbSaveAuth, 1, 3);
            this._tlpMain.Name = "_tlpMain";
            // 
            // _flpButtons
            // 
            resources.ApplyResources(this._flpButtons, "_flpButtons");
            this._tlpMain.SetColumnSpan(this._flpButtons, 2);
            this._flpButtons.Controls.Add(this._bCancel);
            this._flpButtons.Controls.Add(this._bOk);
            this._flpButtons.Name = "_flpButtons";
            // 
            // _bCancel
            // 
            this._bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._bCancel, "_bCancel");
            this._bCancel.Name = "_bCancel";
            this._bCancel.UseVisualStyleBackColor = true;
            // 
            // _bOk
            // 
            resources.ApplyResources(this._bOk, "_bOk");
            this._bOk.Name = "_bOk";
            this._bOk.UseVisualStyleBackColor = true;
            this._bOk.Click += new System.EventHandler(this._bOk_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _tbServerUrl
            // 
            resources.ApplyResources(this._tbServerUrl, "_tbServerUrl");
            this._tbServerUrl.Name = "_tbServerUrl";
            this._tbServerUrl.ReadOnly = true;
            // 
            // _tbUsername
            // 
            resources.ApplyResources(this._tbUsername, "_tbUsername");
            this._tbUsername.Name = "_tbUsername";
            // 
            // _tbPassword
            // 
            resources.ApplyResources(this._tbPassword, "_tbPassword");
            this._tbPassword.Name = "_tbPassword";
            this._tbPassword.UseSystemPasswordChar = true;
            this._tbPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this._tbPassword_KeyDown);
            // 
            // _cbSaveAuth
            // 
            resources.ApplyResources(this._cbSaveAuth, "_cbSaveAuth");
            this._cbSaveAuth.Checked = true;
            this._cbSaveAuth.CheckState = System.Windows.Forms.CheckState.Checked;
            this._cbSaveAuth.Name = "_cbSaveAuth";
            this._cbSaveAuth.UseVisualStyleBackColor = true;
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // ZaldetorLoginDialog
            // 
            this.AcceptButton = this._bOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._bCancel;
            this.Controls.Add(this._tlpMain);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ZaldetorLoginDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this._tlpMain.ResumeLayout(false);
            this._tlpMain.PerformLayout();
            this._flpButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
