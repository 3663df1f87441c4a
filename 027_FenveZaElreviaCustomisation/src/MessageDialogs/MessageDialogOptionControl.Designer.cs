using System.ComponentModel;
using System.Windows.Forms;
using FenveZa.Elrevia.Customisation.Properties;

namespace FenveZa.Elrevia.Customisation.MessageDialogs
{
    public partial class MessageDialogOptionControl : UserControl
    {
        private IContainer components;
        private Label labelDetails;
        private ListView listViewDialogs;
        private ColumnHeader columnHeaderDialog;
        private Button buttonRestoreAll;
        private Label labelNote;
        private PictureBox pictureBox1;
        private ColumnHeader columnHeaderResponse;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
            this.labelDetails = new System.Windows.Forms.Label();
            this.listViewDialogs = new System.Windows.Forms.ListView();
            this.columnHeaderDialog = new System.Windows.Forms.ColumnHeader();
            this.buttonRestoreAll = new System.Windows.Forms.Button();
            this.labelNote = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.columnHeaderResponse = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // labelDetails
            // 
            this.labelDetails.Location = new System.Drawing.Point(0, 0);
            this.labelDetails.Name = "labelDetails";
            this.labelDetails.Size = new System.Drawing.Size(383, 31);
            this.labelDetails.TabIndex = 2;
            this.labelDetails.Text = "All dialogs that can be hidden are listed below. Only dialogs that are checked wi" +
    "ll be shown.";
            // 
            // listViewDialogs
            // 
            this.listViewDialogs.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listViewDialogs.CheckBoxes = true;
            this.listViewDialogs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderDialog,
            this.columnHeaderResponse});
            this.listViewDialogs.HideSelection = false;
            this.listViewDialogs.LabelWrap = false;
            this.listViewDialogs.Location = new System.Drawing.Point(0, 71);
            this.listViewDialogs.MultiSelect = false;
            this.listViewDialogs.Name = "listViewDialogs";
            this.listViewDialogs.Size = new System.Drawing.Size(464, 257);
            this.listViewDialogs.TabIndex = 3;
            this.listViewDialogs.UseCompatibleStateImageBehavior = false;
            this.listViewDialogs.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderDialog
            // 
            this.columnHeaderDialog.Text = "Dialog";
            this.columnHeaderDialog.Width = 329;
            // 
            // buttonRestoreAll
            // 
            this.buttonRestoreAll.Location = new System.Drawing.Point(389, 0);
            this.buttonRestoreAll.Name = "buttonRestoreAll";
            this.buttonRestoreAll.Size = new System.Drawing.Size(75, 23);
            this.buttonRestoreAll.TabIndex = 4;
            this.buttonRestoreAll.Text = "Restore All";
            this.buttonRestoreAll.UseVisualStyleBackColor = true;
            this.buttonRestoreAll.Click += new System.EventHandler(this.buttonRestoreAll_Click);
            // 
            // labelNote
            // 
            this.labelNote.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelNote.Location = new System.Drawing.Point(20, 34);
            this.labelNote.Name = "labelNote";
            this.labelNote.Size = new System.Drawing.Size(444, 31);
            this.labelNote.TabIndex = 5;
            this.labelNote.Text = "Please note that if you choose to hide a dialog that has multiple responses you w" +
    "ill be prompted to choose a default response.";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::FenveZa.Elrevia.Customisation.Properties.Resources.Information;
            this.pictureBox1.Location = new System.Drawing.Point(0, 34);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(20, 31);
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            // 
            // columnHeaderResponse
            // 
            this.columnHeaderResponse.Text = "Default Response";
            this.columnHeaderResponse.Width = 100;
            // 
            // MessageDialogOptionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelNote);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.buttonRestoreAll);
            this.Controls.Add(this.listViewDialogs);
            this.Controls.Add(this.labelDetails);
            this.Name = "MessageDialogOptionControl";
            this.Size = new System.Drawing.Size(464, 328);
            this.Load += new System.EventHandler(this.HiddenDialogsOptionControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
