/*
 * Shows one status line for an axis controller. Two properties, State and StatusDetail, each
 * rewrite the single label only when their value really changes. A State change picks a fixed
 * message for that status, and DeviceError adds the current detail text. A detail change on its
 * own only writes "Error" plus the detail, and does so only when the detail differs from the one
 * MonitoringHelper gives for code 0. A SizeChanged handler moves the label's wrap width by the
 * same amount as the control's width, so long messages wrap inside the control.
 */
using FenveZa.MachineControlStudio.PLCopenAxisMonitoring;
using System;
using System.Windows.Forms;

namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.Controls
{
    public partial class AxisControllerMonitor : UserControl
    {
        /// <summary>
        /// Last status applied to the label; it holds the enum's default value until State is first
        /// set.
        /// </summary>
        private PLCopenMonitorStatus _state;
        private string _statusDetail;
        /// <summary>
        /// Width at the last resize, used as the baseline for the width change in the SizeChanged
        /// handler.
        /// </summary>
        private int _ctrlWidth;

        /// <summary>
        /// Gets or sets the state of the axis controller
        /// </summary>
        public PLCopenMonitorStatus State
        {
            get { return _state; }
            set
            {
                // Setting the same state again is skipped, so the label is not rewritten and any
                // detail text it shows stays.
                if (_state != value)
                {
                    _state = value;
                    this.UpdateStatusLabel(StatusUpdate.State);
                }
            }
        }

        /// <summary>
        /// Gets or Sets the detail of the status update
        /// </summary>
        public string StatusDetail
        {
            get
            {
                return _statusDetail;
            }

            set
            {
                // Same guard as State; null and string values are compared by content.
                if (_statusDetail != value)
                {
                    _statusDetail = value;
                    this.UpdateStatusLabel(StatusUpdate.StateDetail);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AxisControllerMonitor"/> class
        /// </summary>
        public AxisControllerMonitor()
        {
            this.InitializeComponent();
            // Set after InitializeComponent, so it holds the designer width (204). Size events
            // raised inside InitializeComponent see 0 here and are skipped by the handler.
            _ctrlWidth = this.Width;
        }

        private void UpdateStatusLabel(StatusUpdate update)
        {
            if (update == StatusUpdate.StateDetail)
            {
                // A detail equal to the code-0 detail leaves the label unchanged. Any other detail
                // replaces the label with "Error <detail>", whatever State currently is.
                if (StatusDetail != MonitoringHelper.GetControllerErrorDetail(0))
                {
                    labelControllerStatValue.Text = "Error " + StatusDetail;
                }
                return;
            }

            switch (this.State)
            {
                case PLCopenMonitorStatus.OK:
                    labelControllerStatValue.Text = "Controller operational and actively managing links";
                    break;
                case PLCopenMonitorStatus.InProgress:
                    labelControllerStatValue.Text = "In Progress";
                    break;
                case PLCopenMonitorStatus.CommsError:
                    labelControllerStatValue.Text = "Error - No network communication to controller";
                    break;
                case PLCopenMonitorStatus.DeviceError:
                    // Null detail or the code-0 detail both give an empty suffix, so the label
                    // reads "Error " with nothing after it.
                    string detailString = StatusDetail == MonitoringHelper.GetControllerErrorDetail(0) ? string.Empty : StatusDetail ?? string.Empty;
                    labelControllerStatValue.Text = $"Error {detailString}";
                    break;
                case PLCopenMonitorStatus.AppNotRunning:
                    labelControllerStatValue.Text = "Application not running";
                    break;
                case PLCopenMonitorStatus.MonitoringInactive:
                    labelControllerStatValue.Text = "Monitoring inactive";
                    break;
                default:
                    labelControllerStatValue.Text = "Unknown";
                    break;
            }
        }

        private void AxisControllerMonitor_SizeChanged(object sender, EventArgs e)
        {
            // Example: the width grows from 204 to 254, so the difference is 50 and the label's
            // maximum width goes from 198 to 248. Shrinking gives a negative difference and
            // narrows it. A height of 0 keeps height unlimited, so text wraps downward.
            if (_ctrlWidth != 0 && this.Width != _ctrlWidth)
            {
                int ctrlWidthDiff = this.Width - _ctrlWidth;
                labelControllerStatValue.MaximumSize = new System.Drawing.Size(labelControllerStatValue.MaximumSize.Width + ctrlWidthDiff, 0);
                _ctrlWidth = this.Width;
            }
        }
    }
}
