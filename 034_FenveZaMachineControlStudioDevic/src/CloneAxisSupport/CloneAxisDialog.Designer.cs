using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenveZa.MachineControlStudio.AutoCode;


namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.CloneAxisSupport
{
  public partial class CloneAxisDialog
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
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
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
      this.selectAxisCB = new System.Windows.Forms.ComboBox();
      this.selectAxisLabel = new System.Windows.Forms.Label();
      this.commonParamsTreeview = new System.Windows.Forms.TreeView();
      this.cancelButton = new System.Windows.Forms.Button();
      this.okButton = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // selectAxisCB
      // 
      this.selectAxisCB.FormattingEnabled = true;
      this.selectAxisCB.Location = new System.Drawing.Point(94, 8);
      this.selectAxisCB.Name = "selectAxisCB";
      this.selectAxisCB.Size = new System.Drawing.Size(121, 21);
      this.selectAxisCB.TabIndex = 8;
      this.selectAxisCB.SelectedIndexChanged += new System.EventHandler(this.selectAxisCB_SelectedIndexChanged);
      // 
      // selectAxisLabel
      // 
      this.selectAxisLabel.AutoSize = true;
      this.selectAxisLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.selectAxisLabel.Location = new System.Drawing.Point(12, 9);
      this.selectAxisLabel.Name = "selectAxisLabel";
      this.selectAxisLabel.Size = new System.Drawing.Size(76, 17);
      this.selectAxisLabel.TabIndex = 7;
      this.selectAxisLabel.Text = "Select Axis";
      // 
      // commonParamsTreeview
      // 
      this.commonParamsTreeview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.commonParamsTreeview.CheckBoxes = true;
      this.commonParamsTreeview.Location = new System.Drawing.Point(1, 35);
      this.commonParamsTreeview.Name = "commonParamsTreeview";
      this.commonParamsTreeview.Size = new System.Drawing.Size(311, 232);
      this.commonParamsTreeview.TabIndex = 9;
      this.commonParamsTreeview.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.commonParamsTreeview_AfterCheck);
      // 
      // cancelButton
      // 
      this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.cancelButton.Location = new System.Drawing.Point(233, 273);
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new System.Drawing.Size(75, 23);
      this.cancelButton.TabIndex = 11;
      this.cancelButton.Text = "Cancel";
      this.cancelButton.UseVisualStyleBackColor = true;
      this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
      // 
      // okButton
      // 
      this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.okButton.Location = new System.Drawing.Point(152, 273);
      this.okButton.Name = "okButton";
      this.okButton.Size = new System.Drawing.Size(75, 23);
      this.okButton.TabIndex = 10;
      this.okButton.Text = "OK";
      this.okButton.UseVisualStyleBackColor = true;
      this.okButton.Click += new System.EventHandler(this.okButton_Click);
      // 
      // CloneAxisDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(313, 305);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.okButton);
      this.Controls.Add(this.commonParamsTreeview);
      this.Controls.Add(this.selectAxisCB);
      this.Controls.Add(this.selectAxisLabel);
      this.FormBorderStyle = FormBorderStyle.SizableToolWindow; // Allow sizing
      this.MaximumSize = new Size(329, 700);
      this.MinimumSize = new Size(329, 344); //To keep the buttons in view and not allow the form to be resized smaller.
      this.Name = "CloneAxisDialog";
      this.Text = "Clone Axis";
      this.Load += new System.EventHandler(this.AxisSettingsSelection_Load);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion

    private ComboBox selectAxisCB;
    private Label selectAxisLabel;
    private TreeView commonParamsTreeview;
    private Button cancelButton;
    private Button okButton;
  }
}
