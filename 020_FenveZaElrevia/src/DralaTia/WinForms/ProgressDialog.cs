using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenveZa.ElreVia.DralaTia.WinForms
{
    /// <summary>
    /// A modeless progress window with a title, up to three lines of text, a progress bar and a
    /// Cancel button (written from 027's lengthy operation monitor).
    /// </summary>
    public class ProgressDialog : Component
    {
        private readonly Label[] _lines = new Label[3];
        private readonly Label _remainingTime;
        private readonly ProgressBar _progressBar;
        private readonly Form _form;

        public ProgressDialog()
        {
            _form = new Form
            {
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterParent,
                MinimizeBox = false,
                MaximizeBox = false,
                ShowInTaskbar = false,
                ClientSize = new Size(400, 150)
            };
            var cancel = new Button { Text = "Cancel", Location = new Point(315, 115) };
            cancel.Click += (s, e) =>
            {
                cancel.Enabled = false;
                Canceled?.Invoke(this, EventArgs.Empty);
            };
            _progressBar = new ProgressBar { Location = new Point(10, 85), Width = 380 };
            for (int i = 0; i < _lines.Length; i++)
                _lines[i] = new Label { Location = new Point(10, 10 + 20 * i), Width = 380 };
            _remainingTime = new Label { Location = new Point(10, 115), Width = 290, Text = "Calculating the time remaining...", Visible = false };
            _form.Controls.AddRange(_lines);
            _form.Controls.AddRange(new Control[] { _progressBar, _remainingTime, cancel });
        }

        /// <summary>Raised when the user presses Cancel.</summary>
        public event EventHandler Canceled;

        public string Title
        {
            get => _form.Text;
            set => _form.Text = value;
        }

        public ulong Maximum
        {
            get => (ulong)_progressBar.Maximum;
            set => _progressBar.Maximum = (int)Math.Min(value, int.MaxValue);
        }

        /// <summary>The progress, from 0 to Maximum.</summary>
        public ulong Value
        {
            get => (ulong)_progressBar.Value;
            set => _progressBar.Value = (int)Math.Min(value, int.MaxValue);
        }

        /// <summary>Lines too long for the window end in an ellipsis.</summary>
        public bool CompactPath { get; set; }

        public bool ShowRemainingTime
        {
            get => _remainingTime.Visible;
            set => _remainingTime.Visible = value;
        }

        /// <summary>Sets line 1, 2 or 3 of the text.</summary>
        public void SetLine(int line, string text)
        {
            if (line < 1 || line > _lines.Length)
                throw new ArgumentOutOfRangeException(nameof(line));
            _lines[line - 1].Text = text;
        }

        /// <summary>Shows the window, modeless, over its owner.</summary>
        public void Show(IWin32Window owner)
        {
            foreach (Label line in _lines)
                line.AutoEllipsis = CompactPath;
            _form.Show(owner);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _form.Dispose();
            base.Dispose(disposing);
        }
    }
}
