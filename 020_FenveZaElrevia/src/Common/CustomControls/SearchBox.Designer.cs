using FenveZa.ElreVia.DralaTia.Properties;
using System.ComponentModel;
using System.Windows.Forms;

namespace FenveZa.Elrevia.Common.CustomControls
{
    partial class SearchBox
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Disposes of resources used by the control.
        /// </summary>
        /// <param name="disposing"> true if managed resources should be disposed; otherwise, false. </param>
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
            this.components = new System.ComponentModel.Container();
            this.textBoxSearch = new System.Windows.Forms.TextBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pictureBoxSearchButton = new MetroImageButton();
            this.SuspendLayout();
            // 
            // textBoxSearch
            // 
            this.textBoxSearch.AllowDrop = true;
            this.textBoxSearch.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
            this.textBoxSearch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(254)))), ((int)(((byte)(254)))));
            this.textBoxSearch.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxSearch.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxSearch.ForeColor = System.Drawing.Color.DimGray;
            this.textBoxSearch.Location = new System.Drawing.Point(3, 4);
            this.textBoxSearch.Name = "textBoxSearch";
            this.textBoxSearch.Size = new System.Drawing.Size(50, 15);
            this.textBoxSearch.TabIndex = 12;
            this.textBoxSearch.TextChanged += new System.EventHandler(this.textBoxSearch_TextChanged);
            this.textBoxSearch.Enter += new System.EventHandler(this.textBoxSearch_Enter);
            this.textBoxSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxSearch_KeyDown);
            this.textBoxSearch.Leave += new System.EventHandler(this.textBoxSearch_Leave);
            this.textBoxSearch.DragDrop += new System.Windows.Forms.DragEventHandler(this.SearchBox_DragDrop);
            this.textBoxSearch.DragEnter += new System.Windows.Forms.DragEventHandler(this.SearchBox_DragEnter);
            this.textBoxSearch.DragOver += new System.Windows.Forms.DragEventHandler(this.SearchBox_DragOver);
            this.textBoxSearch.MouseEnter += new System.EventHandler(this.SearchBox_MouseEnter);
            this.textBoxSearch.MouseLeave += new System.EventHandler(this.SearchBox_MouseLeave);
            // 
            // pictureBoxSearchButton
            // 
            this.pictureBoxSearchButton.BackColor = System.Drawing.SystemColors.Window;
            this.pictureBoxSearchButton.ClickBackColor = System.Drawing.SystemColors.MenuHighlight;
            this.pictureBoxSearchButton.ClickForeColor = System.Drawing.SystemColors.Window;
            this.pictureBoxSearchButton.DisabledBackColor = System.Drawing.Color.Empty;
            this.pictureBoxSearchButton.DisabledForeColor = System.Drawing.Color.Empty;
            this.pictureBoxSearchButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.pictureBoxSearchButton.ForeColor = System.Drawing.SystemColors.GrayText;
            this.pictureBoxSearchButton.HoverBackColor = System.Drawing.SystemColors.ActiveCaption;
            this.pictureBoxSearchButton.HoverForeColor = System.Drawing.SystemColors.GrayText;
            this.pictureBoxSearchButton.Image = Resources.Search;
            this.pictureBoxSearchButton.Location = new System.Drawing.Point(56, 1);
            this.pictureBoxSearchButton.Name = "pictureBoxSearchButton";
            this.pictureBoxSearchButton.Pulse = false;
            this.pictureBoxSearchButton.Size = new System.Drawing.Size(18, 20);
            this.pictureBoxSearchButton.Style = MetroImageButtonStyle.Custom;
            this.pictureBoxSearchButton.TabStop = false;
            this.pictureBoxSearchButton.TabIndex = 13;
            this.toolTip.SetToolTip(this.pictureBoxSearchButton, "Search");
            this.pictureBoxSearchButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxSearchButton_MouseDown);
            this.pictureBoxSearchButton.MouseEnter += new System.EventHandler(this.pictureBoxSearchButton_MouseEnter);
            this.pictureBoxSearchButton.MouseLeave += new System.EventHandler(this.pictureBoxSearchButton_MouseLeave);
            this.pictureBoxSearchButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxSearchButton_MouseUp);
            // 
            // SearchBox
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.textBoxSearch);
            this.Controls.Add(this.pictureBoxSearchButton);
            this.ForeColor = System.Drawing.SystemColors.GrayText;
            this.MaximumSize = new System.Drawing.Size(0, 22);
            this.MinimumSize = new System.Drawing.Size(75, 21);
            this.Name = "SearchBox";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.Size = new System.Drawing.Size(75, 22);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.SearchBox_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.SearchBox_DragEnter);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.SearchBox_DragOver);
            this.MouseEnter += new System.EventHandler(this.SearchBox_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.SearchBox_MouseLeave);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private MetroImageButton pictureBoxSearchButton;

        private TextBox textBoxSearch;
        private ToolTip toolTip;

        #endregion
    }
}
