/*
 * Edits the immediate window's settings, which are kept as static properties of OptionsHelper.
 * OnLoad copies the stored auto-correct and compact-mode flags and the five colors into the check
 * boxes and color pickers, and Save writes them back. The reset button opens a theme menu, and
 * each theme item overwrites only the five color pickers, not the check boxes. Nothing chosen from
 * the menu is stored until Save runs.
 */
namespace FenveZa.MachineControlStudio.ImmediateWindow
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;

    /// <summary>
    /// UserControl for customizing options.
    /// </summary>
    public partial class ImmediateWindowOptionControl : UserControl
    {
        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="ImmediateWindowOptionControl"/> class.
        /// </summary>
        public ImmediateWindowOptionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wired only to buttonResetToDefaults.Click, so sender is that button. The menu opens at
        /// (0, button.Height) relative to the button, which is its bottom-left corner: with the
        /// designer height of 23 that is (0, 23).
        /// </summary>
        private void buttonResetToDefaults_Click(object sender, EventArgs e)
        {
            var button = (sender as Button);
            this.contextMenuStripThemes.Show(button, new Point(0, button.Height));
        }

        /// <summary>
        /// Sets fixed named colors, so the result does not depend on stored settings.
        /// </summary>
        private void consoleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.backgroundColorPicker.Color = Color.Black;
            this.errorColorPicker.Color = Color.Red;
            this.foregroundColorPicker.Color = Color.White;
            this.successColorPicker.Color = Color.Green;
            this.warningColorPicker.Color = Color.DarkOrange;
        }

        /// <summary>
        /// Unlike the other themes, this one reads its colors from OptionsHelper's default
        /// properties instead of using hard-coded values.
        /// </summary>
        private void defaultToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            this.backgroundColorPicker.Color = OptionsHelper.BackColorDefault;
            this.errorColorPicker.Color = OptionsHelper.ErrorColorDefault;
            this.foregroundColorPicker.Color = OptionsHelper.ForeColorDefault;
            this.successColorPicker.Color = OptionsHelper.SuccessColorDefault;
            this.warningColorPicker.Color = OptionsHelper.WarningColorDefault;
        }

        /// <summary>
        /// Fixed RGB triples, applied as given.
        /// </summary>
        private void highContrastToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            this.backgroundColorPicker.Color = Color.FromArgb(9, 49, 69);
            this.errorColorPicker.Color = Color.FromArgb(192, 47, 29);
            this.foregroundColorPicker.Color = Color.FromArgb(235, 201, 68);
            this.successColorPicker.Color = Color.FromArgb(163, 184, 108);
            this.warningColorPicker.Color = Color.FromArgb(242, 109, 33);
        }

        /// <summary>
        /// Error, warning and success all get the same color as the foreground, so messages of
        /// those kinds look like normal text.
        /// </summary>
        private void terminalToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            this.backgroundColorPicker.Color = Color.Black;
            this.errorColorPicker.Color = Color.Green;
            this.foregroundColorPicker.Color = Color.Green;
            this.successColorPicker.Color = Color.Green;
            this.warningColorPicker.Color = Color.Green;
        }

        /// <summary>
        /// Raises the <see cref="E:Load" /> event.
        /// </summary>
        /// <param name="eventargs">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnLoad(EventArgs eventargs)
        {
            // The designer starts every picker at Black; these assignments replace that with the
            // settings current when the control loads, not when it was built.
            base.OnLoad(eventargs);
            this.checkBoxAutoCorrect.Checked = OptionsHelper.AutoCorrect;
            this.backgroundColorPicker.Color = OptionsHelper.BackColor;
            this.checkBoxCompactMode.Checked = OptionsHelper.CompactMode;
            this.errorColorPicker.Color = OptionsHelper.ErrorColor;
            this.foregroundColorPicker.Color = OptionsHelper.ForeColor;
            this.successColorPicker.Color = OptionsHelper.SuccessColor;
            this.warningColorPicker.Color = OptionsHelper.WarningColor;
        }

        /// <summary>
        /// Save data in menu.
        /// </summary>
        /// <param name="stMessage">Content for message window.</param>
        /// <param name="failedControl">Failed control when an error.</param>
        /// <returns>true if all are OK.</returns>
        public bool Save(ref string stMessage, ref Control failedControl)
        {
            // Nothing is validated here: stMessage and failedControl are left untouched and the
            // method returns true in every case.
            OptionsHelper.AutoCorrect = this.checkBoxAutoCorrect.Checked;
            OptionsHelper.BackColor = this.backgroundColorPicker.Color;
            OptionsHelper.CompactMode = this.checkBoxCompactMode.Checked;
            OptionsHelper.ErrorColor = this.errorColorPicker.Color;
            OptionsHelper.ForeColor = this.foregroundColorPicker.Color;
            OptionsHelper.SuccessColor = this.successColorPicker.Color;
            OptionsHelper.WarningColor = this.warningColorPicker.Color;
            return true;
        }

        #endregion
    }
}
