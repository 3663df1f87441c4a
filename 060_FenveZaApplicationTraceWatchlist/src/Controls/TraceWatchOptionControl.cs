/*
 * Options page for the default display settings of trace watch items, backed by the static
 * `OptionsHelper` values. The constructor loads those values into the check boxes and colour
 * swatches. The "..." buttons open the shared colour dialog, and the two colour check boxes show
 * or hide their swatch and button. Save writes every control back to `OptionsHelper`.
 */
using System;
using System.Windows.Forms;

namespace FenveZa.Application.TraceWatchlist.Controls
{
    public partial class TraceWatchOptionControl : UserControl
    {
        public TraceWatchOptionControl()
        {
            InitializeComponent();

            this.checkBoxAutoScale.Checked = OptionsHelper.AutoScale;
            this.checkBoxShowBinaryView.Checked = OptionsHelper.ShowBinaryView;
            this.checkBoxShowGrid.Checked = OptionsHelper.ShowGrid;
            this.panelTextColor.BackColor = OptionsHelper.DefaultTextColor;
            this.panelTraceColor.BackColor = OptionsHelper.DefaultTraceColor;
            // These assignments come after `InitializeComponent`, so turning a check box on raises
            // CheckedChanged. That reveals its swatch and button, which the designer hides by
            // default.
            this.checkBoxTextColor.Checked = OptionsHelper.UseSpecificTextColor;
            this.checkBoxTraceColor.Checked = OptionsHelper.UseSpecificTraceColor;
        }

        private void buttonTextColor_Click(object sender, EventArgs e)
        {
            // The dialog opens on the swatch's current colour. Cancelling leaves the swatch
            // unchanged.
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

        private void checkBoxTextColor_CheckedChanged(object sender, EventArgs e)
        {
            // Hiding the swatch does not reset its colour, so Save still stores it while the check
            // box is off.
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
        /// Save leaves both ref parameters untouched and returns true in every case. The caller
        /// never receives a message or a failed control from this page.
        /// </summary>
        public bool Save(ref string stMessage, ref Control failedControl)
        {
            OptionsHelper.DefaultTextColor = this.panelTextColor.BackColor;
            OptionsHelper.DefaultTraceColor = this.panelTraceColor.BackColor;
            OptionsHelper.AutoScale = this.checkBoxAutoScale.Checked;
            OptionsHelper.ShowBinaryView = this.checkBoxShowBinaryView.Checked;
            OptionsHelper.ShowGrid = this.checkBoxShowGrid.Checked;
            OptionsHelper.UseSpecificTextColor = this.checkBoxTextColor.Checked;
            OptionsHelper.UseSpecificTraceColor = this.checkBoxTraceColor.Checked;
            return true;
        }
        #endregion
    }
}
