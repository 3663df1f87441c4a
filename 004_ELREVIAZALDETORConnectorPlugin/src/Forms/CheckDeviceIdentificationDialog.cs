/*
 * Shows read-only device text above a warning strip and a row of three buttons, and reports which
 * button closed it. The caller fills DeviceInformationText and sets the two flags. Each flag
 * setter recomputes the warning text, and a conflict takes precedence over "neither". Create and
 * Delete each set their own flag and close with OK, while Close and Escape close with Cancel and
 * leave both flags false, so the caller checks DialogResult first and then the flags.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Forms
{
    /// <summary>
    /// Shows what identifies a device (serial number and identification setting) and lets the user
    /// create or delete the identification setting. The caller reads which button closed it.
    /// </summary>
    public class CheckDeviceIdentificationDialog : Form
    {
        private readonly TextBox _info = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
        /// <summary>
        /// Until one of the flags is set, UpdateWarning has not run, so the empty label still holds
        /// its 36-pixel strip.
        /// </summary>
        private readonly Label _warning = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 36, ForeColor = Color.DarkRed };
        private readonly Button _create = new Button { Text = "Create identification", AutoSize = true };
        private readonly Button _delete = new Button { Text = "Delete identification", AutoSize = true };
        /// <summary>
        /// This DialogResult lets the button close the form with Cancel without a click handler.
        /// </summary>
        private readonly Button _close = new Button { Text = "Close", AutoSize = true, DialogResult = DialogResult.Cancel };
        private bool _conflict;
        private bool _neither;

        public CheckDeviceIdentificationDialog()
        {
            Text = "Device identification";
            Size = new Size(520, 380);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            // With RightToLeft flow the first control added sits rightmost, so the buttons read
            // Create, Delete, Close from left to right.
            buttons.Controls.AddRange(new Control[] { _close, _delete, _create });
            // _info is added before the top-docked warning and the bottom-docked buttons, and
            // WinForms docks in reverse z-order, so those two are laid out first and the text box
            // fills what remains.
            Controls.Add(_info);
            Controls.Add(_warning);
            Controls.Add(buttons);
            CancelButton = _close;
            // Both buttons return OK, so the flag is the only way to tell Create from Delete;
            // setting DialogResult closes the modal form.
            _create.Click += (s, e) => { CreateIdButtonClicked = true; DialogResult = DialogResult.OK; };
            _delete.Click += (s, e) => { DeleteIdButtonClicked = true; DialogResult = DialogResult.OK; };
        }

        public string DeviceInformationText
        {
            get => _info.Text;
            set => _info.Text = value;
        }

        /// <summary>The serial number and the identification setting name different devices.</summary>
        public bool HasSerialAndSettingConflict
        {
            get => _conflict;
            // The warning is recomputed on every set, so the two flags can be assigned in either
            // order.
            set { _conflict = value; UpdateWarning(); }
        }

        /// <summary>The device has neither a serial number nor an identification setting.</summary>
        public bool HasNeither
        {
            get => _neither;
            set { _neither = value; UpdateWarning(); }
        }

        public bool CreateIdButtonClicked { get; private set; }

        public bool DeleteIdButtonClicked { get; private set; }

        private void UpdateWarning()
        {
            // When both flags are true, only the conflict message is shown.
            _warning.Text = _conflict ? "The serial number and the identification setting of the device do not match."
                : _neither ? "The device has neither a serial number nor an identification setting."
                : string.Empty;
            // The label is hidden when there is no text, so the info box gets the space back.
            _warning.Visible = _warning.Text.Length > 0;
        }
    }
}
