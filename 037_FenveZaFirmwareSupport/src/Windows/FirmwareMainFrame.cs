/*
 * Window that runs a drive's firmware update and shows the progress of its steps. The update
 * action's tree of steps is flattened into a list, with one matching list view row per step, and
 * any property change of any step repaints all rows on the UI thread. Update checks the file and
 * the typed IP address, saves and resets the action, then starts it. The action's Complete event
 * shows the result and enables the controls again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.DeviceObject;
using FenveZa.CommsServer;
using FenveZa.FirmwareSupport.Actions;
using FenveZa.FirmwareSupport.Info;

namespace FenveZa.FirmwareSupport.Windows
{
    /// <summary>
    /// The "Update Firmware" window of a drive: the firmware file (the last one used for devices of
    /// its kind at first), the drive's address on the network, and the steps of the update with
    /// their state. "Update" checks the input, remembers the file and runs the update in the
    /// background; the buttons stay disabled until it ends.
    /// </summary>
    public class FirmwareMainFrame : Form
    {
        private readonly FirmwareInfo _info;
        private readonly TextBox _sourceFile = new TextBox { Name = "SourceFile", Left = 110, Top = 12, Width = 380 };
        private readonly Button _browse = new Button { Name = "Browse", Text = "Browse...", Left = 500, Top = 10, Width = 90 };
        private readonly TextBox _address = new TextBox { Name = "Address", Left = 110, Top = 42, Width = 200 };
        private readonly ListView _steps = new ListView { Name = "Steps", Left = 12, Top = 74, Width = 578, Height = 200, View = View.Details, FullRowSelect = true };
        private readonly Label _result = new Label { Name = "Result", Left = 12, Top = 282, Width = 578, Height = 40 };
        private readonly Button _update = new Button { Name = "Update", Text = "Update", Left = 410, Top = 328, Width = 85 };
        private readonly Button _close = new Button { Name = "Close", Text = "Close", Left = 505, Top = 328, Width = 85, DialogResult = DialogResult.Cancel };
        /// <summary>
        /// Kept in the same order as the list view rows, so index i in both stands for one step.
        /// </summary>
        private readonly List<BaseAction> _actions = new List<BaseAction>();

        public FirmwareMainFrame(IDeviceObject device, FirmwareInfo info)
        {
            _info = info;
            Text = "Update Firmware - " + (device?.MetaObject?.Name ?? string.Empty);
            ClientSize = new Size(602, 366);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            CancelButton = _close;
            Controls.Add(new Label { Text = "Firmware file:", Left = 12, Top = 15, Width = 95 });
            Controls.Add(new Label { Text = "Drive address:", Left = 12, Top = 45, Width = 95 });
            Controls.AddRange(new Control[] { _sourceFile, _browse, _address, _steps, _result, _update, _close });
            _steps.Columns.Add("Step", 250);
            _steps.Columns.Add("State", 90);
            _steps.Columns.Add("", 230);

            // Without an update action, the Browse and Update handlers are never attached, so the
            // window only shows the message.
            if (info?.UpdateAction == null)
            {
                _result.Text = "The device describes no firmware update.";
                _update.Enabled = false;
                return;
            }
            _sourceFile.Text = info.UpdateAction.SourceFilePath;
            AddSteps(info.UpdateAction, 0);
            _browse.Click += OnBrowse;
            _update.Click += OnUpdate;
            info.UpdateAction.Complete += OnUpdateComplete;
        }

        private void AddSteps(BaseAction action, int depth)
        {
            _actions.Add(action);
            // Steps are added depth-first, parent before children, so the rows read as the tree,
            // with four spaces of indent per level; a step with no title shows its ToString text.
            _steps.Items.Add(new ListViewItem(new[] { new string(' ', depth * 4) + (string.IsNullOrEmpty(action.Title) ? action.ToString() : action.Title), string.Empty, string.Empty }));
            action.PropertyChanged += OnActionChanged;
            foreach (BaseAction child in action.SubActions)
                AddSteps(child, depth + 1);
        }

        private void OnActionChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes may arrive while the update runs in the background, so the refresh is posted
            // with BeginInvoke; BeginInvoke needs a window handle, hence the check.
            if (IsHandleCreated)
                BeginInvoke((Action)ShowStates);
        }

        private void ShowStates()
        {
            for (int i = 0; i < _actions.Count; i++)
            {
                BaseAction action = _actions[i];
                // A finished step shows its outcome (State); a step that is not finished shows its
                // Status.
                _steps.Items[i].SubItems[1].Text = action.Status == ActionStatus.Complete ? action.State.ToString() : action.Status.ToString();
                _steps.Items[i].SubItems[2].Text = action.StatusText ?? string.Empty;
            }
        }

        private void OnBrowse(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { FileName = _sourceFile.Text })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    _sourceFile.Text = dialog.FileName;
            }
        }

        private void OnUpdate(object sender, EventArgs e)
        {
            var update = _info.UpdateAction;
            update.SourceFilePath = _sourceFile.Text;
            // Messages from the action and from the address are gathered together, so the user
            // sees all of them at once.
            var errors = update.GetErrors()?.ToList() ?? new List<string>();
            CommsAddress address = null;
            try
            {
                // Only a FormatException from the address parse becomes a message; other
                // exceptions are not caught here.
                address = CommsAddress.CreateIPAddress(_address.Text.Trim());
            }
            catch (FormatException)
            {
                errors.Add(string.Format("{0} is no IP address of a drive.", _address.Text));
            }
            if (errors.Any())
            {
                _result.Text = string.Join(Environment.NewLine, errors);
                return;
            }
            // Save comes before Perform, so it happens whatever the outcome of the update.
            // ShowStates runs after ResetAction, so the rows show the states after the reset
            // rather than those left from an earlier run.
            update.Save();
            update.ResetAction();
            ShowStates();
            _result.Text = "Updating the firmware...";
            SetBusy(true);
            // The controls stay disabled from here until OnUpdateComplete enables them again.
            update.Perform(Protocol.EthernetProtocol(), address);
        }

        private void OnUpdateComplete(object sender, EventArgs e)
        {
            if (IsHandleCreated)
                BeginInvoke((Action)(() =>
                {
                    ShowStates();
                    // Only a Success state counts as updated; every other state is reported as a
                    // failure.
                    _result.Text = _info.UpdateAction.State == ActionState.Success ? "The firmware was updated." : "The firmware update failed.";
                    SetBusy(false);
                }));
        }

        private void SetBusy(bool busy)
        {
            // Close is disabled too, so the window's own button cannot close it during an update.
            _update.Enabled = _browse.Enabled = _close.Enabled = _sourceFile.Enabled = _address.Enabled = !busy;
        }
    }
}
