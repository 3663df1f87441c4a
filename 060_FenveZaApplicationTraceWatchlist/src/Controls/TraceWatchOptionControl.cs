using System;
using System.Windows.Forms;

namespace FenveZa.Application.TraceWatchlist.Controls
{
    public partial class TraceWatchOptionControl : UserControl
    {
        public TraceWatchOptionControl()
        {
            InitializeComponent();

            this.checkBoxAutoScale.Checked = FenveZa.Application.TraceWatchlist.Common.OptionsHelper.AutoScale;
            this.checkBoxShowBinaryView.Checked = FenveZa.Application.TraceWatchlist.Common.OptionsHelper.ShowBinaryView;
            this.checkBoxShowGrid.Checked = FenveZa.Application.TraceWatchlist.Common.OptionsHelper.ShowGrid;
            this.panelTextColor.BackColor = FenveZa.Application.TraceWatchlist.Common.OptionsHelper.DefaultTextColor;
            this.panelTraceColor.BackColor = FenveZa.Application.TraceWatchlist.Common.OptionsHelper.DefaultTraceColor;
            // The colour checkboxes are set after the panel colours because changing Checked
            // raises CheckedChanged, which shows the swatch and button; a false value leaves them
            // hidden as the designer set them.
            this.checkBoxTextColor.Checked = FenveZa.Application.TraceWatchlist.Common.OptionsHelper.UseSpecificTextColor;
            this.checkBoxTraceColor.Checked = FenveZa.Application.TraceWatchlist.Common.OptionsHelper.UseSpecificTraceColor;
        }

        private void buttonTextColor_Click(object sender, EventArgs e)
        {
            // Seeds the dialog with the current swatch colour so it opens on that colour; on
            // Cancel the swatch is left unchanged.
            this.colorDialog.Color = this.panelTextColor.BackColor;
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                this.panelTextColor.BackColor = this.colorDialog.Color;
            }
        }

        private void buttonTraceColor_Click(object sender, EventArgs e)
        {
            this.colorDialog.Color = this.panelTraceColor.BackColor;
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                this.panelTraceColor.BackColor = this.colorDialog.Color;
            }
        }

        /// <summary>
        /// Only hides or shows the swatch and button; unchecking keeps the chosen colour.
        /// </summary>
        private void checkBoxTextColor_CheckedChanged(object sender, EventArgs e)
        {
            this.panelTextColor.Visible = this.checkBoxTextColor.Checked;
            this.buttonTextColor.Visible = this.checkBoxTextColor.Checked;
        }

        private void checkBoxTraceColor_CheckedChanged(object sender, EventArgs e)
        {
            this.panelTraceColor.Visible = this.checkBoxTraceColor.Checked;
            this.buttonTraceColor.Visible = this.checkBoxTraceColor.Checked;
        }
        #region Public Methods

        /// <summary>
        /// Always returns true and leaves stMessage and failedControl untouched; colours are
        /// written even when their checkbox is off, so a chosen colour survives until it is turned
        /// on again.
        /// </summary>
        public bool Save(ref string stMessage, ref Control failedControl)
        {
            FenveZa.Application.TraceWatchlist.Common.OptionsHelper.DefaultTextColor = this.panelTextColor.BackColor;
            FenveZa.Application.TraceWatchlist.Common.OptionsHelper.DefaultTraceColor = this.panelTraceColor.BackColor;
            FenveZa.Application.TraceWatchlist.Common.OptionsHelper.AutoScale = this.checkBoxAutoScale.Checked;
            FenveZa.Application.TraceWatchlist.Common.OptionsHelper.ShowBinaryView = this.checkBoxShowBinaryView.Checked;
            FenveZa.Application.TraceWatchlist.Common.OptionsHelper.ShowGrid = this.checkBoxShowGrid.Checked;
            FenveZa.Application.TraceWatchlist.Common.OptionsHelper.UseSpecificTextColor = this.checkBoxTextColor.Checked;
            FenveZa.Application.TraceWatchlist.Common.OptionsHelper.UseSpecificTraceColor = this.checkBoxTraceColor.Checked;
            return true;
        }
        #endregion
    }
}
