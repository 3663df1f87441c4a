namespace FenveZa.OfflineCyclicData.Options
{
	partial class RTMoEOptionsEditor2
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.labelDetails = new System.Windows.Forms.Label();
			this.optionslist = new System.Windows.Forms.ListView();
			this.columnHeaderDialog = new System.Windows.Forms.ColumnHeader();
			this.labelNote = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// labelDetails
			// 
			this.labelDetails.Location = new System.Drawing.Point(0, 0);
			this.labelDetails.Name = "labelDetails";
			this.labelDetails.Size = new System.Drawing.Size(383, 31);
			this.labelDetails.TabIndex = 2;
			this.labelDetails.Text = "All user options for Real-time Ethernet support are available below.";
			// 
			// optionslist
			// 
			this.optionslist.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.optionslist.CheckBoxes = true;
			this.optionslist.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeaderDialog});
			this.optionslist.HideSelection = false;
			this.optionslist.LabelWrap = false;
			this.optionslist.Location = new System.Drawing.Point(0, 71);
			this.optionslist.MultiSelect = false;
			this.optionslist.Name = "optionslist";
			this.optionslist.Size = new System.Drawing.Size(464, 257);
			this.optionslist.TabIndex = 3;
			this.optionslist.UseCompatibleStateImageBehavior = false;
			this.optionslist.View = System.Windows.Forms.View.Details;
			// 
			// columnHeaderDialog
			// 
			this.columnHeaderDialog.Text = "Real-time Ethernet Options";
			this.columnHeaderDialog.Width = 429;
			// 
			// labelNote
			// 
			this.labelNote.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labelNote.Location = new System.Drawing.Point(20, 34);
			this.labelNote.Name = "labelNote";
			this.labelNote.Size = new System.Drawing.Size(444, 31);
			this.labelNote.TabIndex = 5;
			this.labelNote.Text = "Please note changes to monitoring options require monitoring to be restarted.";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::FenveZa.OfflineCyclicData.Properties.Resources.Information;
			this.pictureBox1.Location = new System.Drawing.Point(0, 34);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(20, 31);
			this.pictureBox1.TabIndex = 6;
			this.pictureBox1.TabStop = false;
			// 
			// RTMoEOptionsEditor2
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.labelNote);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.optionslist);
			this.Controls.Add(this.labelDetails);
			this.Name = "RTMoEOptionsEditor2";
			this.Size = new System.Drawing.Size(464, 328);
			this.Load += new System.EventHandler(this.HiddenDialogsOptionControl_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Label labelDetails;
		private System.Windows.Forms.ListView optionslist;
		private System.Windows.Forms.ColumnHeader columnHeaderDialog;
		private System.Windows.Forms.Label labelNote;
		private System.Windows.Forms.PictureBox pictureBox1;
	}
}
