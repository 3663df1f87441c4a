/*
 * Modal dialog that names a project and lists the registered dongles with their serial numbers and
 * comments. Retry and Cancel close it with the matching DialogResult for the caller to act on.
 * Initialize must run before the form is shown, because OnLoad sizes the columns from whatever
 * rows exist at that moment.
 */
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.OnlineHelp;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ELREVIA.ZALDETOR.Connector.Plugin.UI
{
    [AssociatedOnlineHelpTopic("core.filecommands.file.chm::/open_project.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_open_project.htm")]
    public class DongleRequiredDialog : Form
    {
        private bool _hasComments;

        private IContainer components;
        private TextBox _textBox;
        private Button _cancelButton;
        private ListView _dongleListView;
        private ColumnHeader columnHeaderId;
        private ColumnHeader columnHeaderSerial;
        private ColumnHeader columnHeaderComment;
        private Button _retryButton;

        public DongleRequiredDialog()
        {
            InitializeComponent();
        }

        internal void Initialize(string stProjectName, IDongleEncryption dongleEncryption)
        {
            _textBox.Text = stProjectName;
            foreach (var dongleName in dongleEncryption.GetRegisteredDongles())
            {
                var serial = dongleEncryption.GetDongleSerialNumber(dongleName);
                var comment = dongleEncryption.GetDongleComment(dongleName);
                // Accumulates over all dongles, so one non-blank comment keeps it true: comments
                // "", "lab", "" give true.
                _hasComments = _hasComments || !string.IsNullOrWhiteSpace(comment);
                var lvItem = new ListViewItem {UseItemStyleForSubItems = true, ToolTipText = comment, Text = dongleName};
                lvItem.SubItems.Add(serial);
                lvItem.SubItems.Add(comment);
                _dongleListView.Items.Add(lvItem);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _dongleListView.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
            _dongleListView.AutoResizeColumn(1, ColumnHeaderAutoResizeStyle.ColumnContent);
            // Without any comment text, sizing by content would fit empty cells, so the column is
            // sized to its header instead.
            _dongleListView.AutoResizeColumn(2, _hasComments ? ColumnHeaderAutoResizeStyle.ColumnContent : ColumnHeaderAutoResizeStyle.HeaderSize);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Retry is the accept button and Cancel the cancel button, so Enter and Escape close the
        /// dialog with those results.
        /// </summary>
        private void InitializeComponent()
        {
            PictureBox pictureBox1;
            var resources = new ComponentResourceManager(typeof(DongleRequiredDialog));
            _textBox = new TextBox();
            _cancelButton = new Button();
            _dongleListView = new ListView();
            columnHeaderId = new ColumnHeader();
            columnHeaderSerial = new ColumnHeader();
            columnHeaderComment = new ColumnHeader();
            _retryButton = new Button();
            pictureBox1 = new PictureBox();
            var label1 = new Label();
            var label3 = new Label();
            ((ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // pictureBox1
            // 
            resources.ApplyResources(pictureBox1, "pictureBox1");
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // _textBox
            // 
            _textBox.BorderStyle = BorderStyle.None;
            resources.ApplyResources(_textBox, "_textBox");
            _textBox.Name = "_textBox";
            _textBox.ReadOnly = true;
            // 
            // _cancelButton
            // 
            _cancelButton.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(_cancelButton, "_cancelButton");
            _cancelButton.Name = "_cancelButton";
            _cancelButton.UseVisualStyleBackColor = true;
            // 
            // _dongleListView
            // 
            resources.ApplyResources(_dongleListView, "_dongleListView");
            _dongleListView.Columns.AddRange(new[] {columnHeaderId, columnHeaderSerial, columnHeaderComment});
            _dongleListView.FullRowSelect = true;
            _dongleListView.MultiSelect = false;
            _dongleListView.Name = "_dongleListView";
            _dongleListView.ShowGroups = false;
            _dongleListView.Sorting = SortOrder.Ascending;
            _dongleListView.UseCompatibleStateImageBehavior = false;
            _dongleListView.View = View.Details;
            // 
            // columnHeaderId
            // 
            resources.ApplyResources(columnHeaderId, "columnHeaderId");
            // 
            // columnHeaderSerial
            // 
            resources.ApplyResources(columnHeaderSerial, "columnHeaderSerial");
            // 
            // columnHeaderComment
            // 
            resources.ApplyResources(columnHeaderComment, "columnHeaderComment");
            // 
            // _retryButton
            // 
            _retryButton.DialogResult = DialogResult.Retry;
            resources.ApplyResources(_retryButton, "_retryButton");
            _retryButton.Name = "_retryButton";
            _retryButton.UseVisualStyleBackColor = true;
            // 
            // DongleRequiredDialog
            // 
            AcceptButton = _retryButton;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _cancelButton;
            Controls.Add(_retryButton);
            Controls.Add(_dongleListView);
            Controls.Add(_cancelButton);
            Controls.Add(label3);
            Controls.Add(_textBox);
            Controls.Add(label1);
            Controls.Add(pictureBox1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DongleRequiredDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            ((ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
