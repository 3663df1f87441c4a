using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Timers;
using FenveZa.ElreVia.DralaTia.WinForms;
using FenveZa.MachineControlStudio.Common.Commands;
using FenveZa.ElreVia.Plugins.Common;
using FenveZa.MachineControlStudio.Common;
using _3S.ElreVia.Core.Views;

namespace FenveZa.Elrevia.Customisation.OperationMonitor
{
    /// <summary>
    /// Shows the progress panel or dialog once a long operation has run past the timer delay. It
    /// either follows a callback command's events or mirrors a status strip of exactly three items:
    /// a status label, a progress bar and a cancel item.
    /// </summary>
    internal class LengthyOperationMonitor : IDisposable
    {
        LengthyOperationControl _lenOpCtrl;
        /// <summary>
        /// The timer is created with 3000 ms, but the callback constructor lowers it to 1000 ms and
        /// StartMonitor(Int32) can replace it.
        /// </summary>
        private readonly TimerEx _preLengthyOpTimer = new TimerEx(3000);
        readonly StatusStrip _statStrip;
        private ToolStripProgressBar _progBar;
        private BackgroundWorker _progBarMonitorThread;
        private Boolean _uiThreadActive;
        /// <summary>
        /// The cancel button is changed through Invoke because this setter is called from the
        /// progress monitor worker thread. Equal values return early, so the UI is not marshalled
        /// to on every loop pass.
        /// </summary>
        public Boolean ShowCancelButton
        {
            set
            {
                if (_showCancelButton == value) return;
                _showCancelButton = value;
                try
                {
                    _lenOpCtrl.Invoke(new Action(() => { _lenOpCtrl.cancelOp.Visible = _showCancelButton; }));
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch { }
            }
            get { return _showCancelButton; }
        }
        private Boolean _showCancelButton;
        public Boolean LenthyOpMonitorActive { get; private set; }
        public Boolean IsDisposing { get; private set; }
        private Boolean _showLenOpCtrl;
        private ProgressDialog _lenOpProgDialogue;
        private readonly Boolean _isMonitoringCallbackCmd;
        private readonly CallbackCommandHandler _callbackHandler;
        private CallbackCommandEventArgs _lastCallbackEventArgs;

        Form _parentForm => MachineControlStudio.Common.APEnvironment.Frame.Form;
        /// <summary>
        /// Constructor method intialises a new instance of the LengthyOperationMonitor class
        /// and sets the attributes of the class to the controls passed as parameters
        /// </summary>
        /// <param name="handler">CallbackCommandHandler button</param>
        public LengthyOperationMonitor(CallbackCommandHandler handler)
        {
            // A null handler leaves the monitor inactive: nothing is subscribed and
            // LenthyOpMonitorActive stays false.
            if (handler == null) return;
            _isMonitoringCallbackCmd = true;
            _callbackHandler = handler;
            _callbackHandler.CallbackCommand.Callback += CallbackCommand_Callback;
            _preLengthyOpTimer.Elapsed += _preLengthyOpTimer_Elapsed;
            _preLengthyOpTimer.Enabled = true;
            // AutoReset is off, so the timer fires once. The elapsed handler restarts it by hand
            // until a usable callback has arrived.
            _preLengthyOpTimer.AutoReset = false;
            _preLengthyOpTimer.Interval = 1000;
            LenthyOpMonitorActive = true;
            _uiThreadActive = false;
        }

        public LengthyOperationMonitor(StatusStrip statStrip)
        {
            // The strip must hold exactly three items of the expected types. Otherwise the
            // constructor returns with the monitor inactive and nothing subscribed.
            if (statStrip.Items.Count != 3) return;
            _statStrip = statStrip;
            if (!(_statStrip.Items[0] is ToolStripStatusLabel label)) return;
            if (!(_statStrip.Items[1] is ToolStripProgressBar)) return;
            if (!(_statStrip.Items[2] is ToolStripStatusLabel)) return;
            label.TextChanged += LengthyOperationMonitor_TextChanged;
            _preLengthyOpTimer.Elapsed += _preLengthyOpTimer_Elapsed;
            _preLengthyOpTimer.Enabled = true;
            _preLengthyOpTimer.AutoReset = false;
            _progBarMonitorThread = new BackgroundWorker();
            _progBarMonitorThread.DoWork += _progBarMonitorThread_DoWork;
            _progBarMonitorThread.WorkerSupportsCancellation = true;
            LenthyOpMonitorActive = true;
            _uiThreadActive = false;
            _showCancelButton = true;
        }
        /// <summary>
        /// Starts a new instance of the lengthy operation monitor
        /// </summary>
        public void StartMonitor()
        { _preLengthyOpTimer.Start(); }

		public void CreateLenOpDialogue()
		{
			// _uiThreadActive stops a second dialog or panel from being created by this method or
			// by the timer handler.
			if (_uiThreadActive) return;
			_uiThreadActive = true;
			_progBar = _statStrip.Items[1] as ToolStripProgressBar;
			try
			{
				System.Windows.Application.Current.Dispatcher.Invoke(() =>
						{
							// The WPF dispatcher runs the UI work on the main thread, because the
							// timer raises Elapsed on a pool thread.
							_lenOpProgDialogue = new ProgressDialog { Maximum = (UInt64)_progBar.Maximum, Title = CTIdentifiers.ProductName, CompactPath = true, ShowRemainingTime = true };
							_lenOpProgDialogue.SetLine(1, "Operation in progress");
							_lenOpProgDialogue.SetLine(2, "Status: " + _statStrip.Items[0].Text);
							_lenOpProgDialogue.Show(_parentForm);
							_lenOpProgDialogue.Canceled += CancelOp_Click;
							_progBarMonitorThread.RunWorkerAsync();
						});
				// Fills in the status label right after creation, so it does not wait for the next
				// text change.
				LengthyOperationMonitor_TextChanged(this, EventArgs.Empty);
			}
			catch (Exception)
			{
			}

		}

        /// <summary>
        /// Initialises a new instance of the LengthyOperationControl with the
        /// elapsedTime variable for the control to wait before being shown. 
        /// </summary>
        /// <param name="elapsedTime">Amount of time for the control to hang around before showing</param>
        public void StartMonitor(Int32 elapsedTime)
        {
            _preLengthyOpTimer.Interval = elapsedTime;
            _preLengthyOpTimer.Start();
        }
        /// <summary>
        /// Stops the current instances of the LengthyOperationControl and
        /// stops the monitors for the current instance of the control
        /// </summary>
        public void StopMonitor()
        {
            // The control is removed from the form before it is disposed, so the form keeps no
            // reference to a disposed control.
            if (_parentForm.InvokeRequired) { _parentForm.Invoke(new Action(StopMonitor)); return; }
            _preLengthyOpTimer?.Stop();
            _lenOpProgDialogue?.Dispose();
            if (_lenOpCtrl != null)
            {
                KillProgMonThread();
                if (_parentForm.Controls.Contains(_lenOpCtrl)) _parentForm.Controls.Remove(_lenOpCtrl);
                _lenOpCtrl.Dispose();
            }
            LenthyOpMonitorActive = false;
        }

        /// <summary>
        /// Sets the comms error flag on the LengthyOperationControl
        /// </summary>
        /// <param name="hasError">True if the commsdisrupted message must display</param>
        public void SetCommsError(Boolean hasError)
        {
            _lenOpCtrl?.Invoke(new Action(() => { _lenOpCtrl.OperationCommsError = hasError; }));
        }
         
        /// <summary>
        /// Method kills the progess bar monitor thread depending on if it is 
        /// running and will only kill if cancelled pending is false and the
        /// worker is busy.
        /// </summary>
        private void KillProgMonThread()
        {
            if (_progBarMonitorThread == null) return;
            try
            {
                if (_progBarMonitorThread.IsBusy && !_progBarMonitorThread.CancellationPending)
                    _progBarMonitorThread.CancelAsync();
            }
            finally { _progBarMonitorThread.Dispose(); }
           
        }

        /// <summary>
        /// Creates a new instance of the LengthyOperationControl, needs to have the max steps from the progress bar and the steps from it
        /// also the current form, draging needs to be enabled.
        /// </summary>
        /// <param name="maxProgBarSize">Max size of the progess bar</param>
        /// <param name="progBarStep">Steps for the progress bar</param>
        /// <param name="canDrag">True to enable dragging of the LengthyOperationControl - Viable only for callback cmd</param>
        private Boolean CreateLengthyOperationCtrl(Int32 maxProgBarSize, Int32 progBarStep, Boolean canDrag)
        {
            try
            {
                _lenOpCtrl = new LengthyOperationControl(_parentForm, maxProgBarSize, progBarStep, canDrag, true);
                _lenOpCtrl.cancelOp.Visible = false;
                _lenOpCtrl.Show();
                _lenOpCtrl.BringToFront();
                _lenOpCtrl.cancelOp.Click += CancelOp_Click;
                return true;
            }
            catch(Exception ) {}
            return false;
        }
        /// <summary>
        /// HANDLER
        /// Method is a handler method for when the callback command has any updated
        /// status messages to be sent to the UI, this method updates the lengthyOperation
        /// control and the label for the current lengthy operation and updated the progress bar
        /// </summary>
        /// <param name="sender">Object that has raised the event</param>
        /// <param name="e">Event arguments</param>
        private void CallbackCommand_Callback(Object sender, CallbackCommandEventArgs e)
        {

            // Callbacks that arrive before the panel exists are not dropped. The latest one is
            // kept in _lastCallbackEventArgs for the timer handler to display.
            if (_showLenOpCtrl && _lenOpCtrl != null)
            {
                // An item number past the total marks completion: the bar takes a final step and
                // monitoring stops. Item numbers count from one, so item 1 sets the bar to 0.
                if (e.ItemNumber <= e.TotalItems)
                    _lenOpCtrl?.Invoke(new Action(() => { _lenOpCtrl.SetTextAndStatusBarValue(e.CallbackInfo, e.ItemNumber - 1); }));
                else
                {
                    _lenOpCtrl?.Invoke(new Action(() => { _lenOpCtrl.IncrementStatusBar(); }));
                    StopMonitor();
                }
            }
            else
            {
               // On some occasions the callback event handler is raised before the lengthyOpMonitor has archived
               // 3 seconds to allow the lenthyOpMonitor preload timer to elapse, these events are stored on a spare
               // attribute so they can be processed when the following handler has elapsed.
                _lastCallbackEventArgs = e;
            }
        }

        /// <summary>
        /// EVENTHANDLER
        /// Sets the text of the LengthyOperationControl to the selected command
        /// being progressed in the progresBar.
        /// </summary>
        /// <param name="sender">Object that has raised the event</param>
        /// <param name="e">Event arguments</param>
        private void LengthyOperationMonitor_TextChanged(Object sender, EventArgs e)
        { _lenOpCtrl?.Invoke(new Action(() => { _lenOpCtrl.statLabel.Text = @"Operation: " + _statStrip.Items[0].Text; })); }
        
        /// <summary>
        /// HANDLER
        /// Method is the handler for the timer elasping event for the lenOpElapsed timer in the lengthy monitor
        /// controls working event.
        /// </summary>
        /// <param name="sender">Object that has raised the event</param>
        /// <param name="e">Event arguments</param>
        private void _preLengthyOpTimer_Elapsed(Object sender, ElapsedEventArgs e)
        {

            if (!LenthyOpMonitorActive) return;
            if (!_uiThreadActive)
            {
                if (_isMonitoringCallbackCmd)
                {
					// For the callback command to show the lenOpCtrl, the _lastEventArgs need to be populated and the lenCtrltimer needs to have
					// elapsed
					if (_lastCallbackEventArgs != null && _lastCallbackEventArgs.ObjectId != CallbackCommandGuids.CallbackInitialising && _lastCallbackEventArgs.ObjectId != Guid.Empty)
					{
						_uiThreadActive = true;
						try
						{
							System.Windows.Application.Current.Dispatcher.Invoke(() =>
							{
								// The maximum is TotalItems minus 1 because the value is
								// ItemNumber minus 1. For 10 items the values run from 0 to 9.
								_lenOpCtrl = new LengthyOperationControl(_parentForm, _lastCallbackEventArgs.TotalItems - 1, 1, false, false);
								_lenOpCtrl.cancelOp.Visible = _callbackHandler.CallbackCommand.CanCancel;
								_lenOpCtrl.Show();
								_lenOpCtrl.BringToFront();
								// Math.Max keeps the value at 0 or above when ItemNumber is 0.
								_lenOpCtrl.SetTextAndStatusBarValue(_lastCallbackEventArgs.CallbackInfo, Math.Max(_lastCallbackEventArgs.ItemNumber - 1, 0));
								_lenOpCtrl.cancelOp.Click += CancelOp_Click;

							});
						}
						catch (Exception)
						{
						}

						_showLenOpCtrl = true;
					}
				}
                else
                {
                    _uiThreadActive = true;
                    _progBar = _statStrip.Items[1] as ToolStripProgressBar;
                    try
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            _lenOpCtrl = new LengthyOperationControl(_parentForm, _progBar.Maximum, _progBar.Step, false, true);
                            _lenOpCtrl.Show();
                            _lenOpCtrl.BringToFront();
                            _lenOpCtrl.cancelOp.Click += CancelOp_Click;
                            _progBarMonitorThread.RunWorkerAsync();
                        });

                        LengthyOperationMonitor_TextChanged(this, EventArgs.Empty);
                    }
                    catch (Exception) { }

                }
            }

            // In callback mode the timer keeps restarting until the panel is shown, since
            // AutoReset is off.
            if (_isMonitoringCallbackCmd && !_showLenOpCtrl) _preLengthyOpTimer.Restart();
        }

        /// <summary>
        /// EVENTHANDLER
        /// The handler method for when the cancelOp button is clicked
        /// on the LengthyOperationControl
        /// </summary>
        /// <param name="sender">Object that has raised the event</param>
        /// <param name="e">Event arguments</param>
        private void CancelOp_Click(Object sender, EventArgs e)
        {
            if (_isMonitoringCallbackCmd)
            {
                StopMonitor();
                _callbackHandler.CallbackCommand.TerminateCommand();
            }
            else
            {
                 // In status strip mode, cancelling clicks the strip's own cancel item when it is
                 // visible. Only when it is hidden does the monitor simply stop.
                 if (_statStrip?.Items.Count > 2 && _statStrip.Items[2].Visible) 
                     _statStrip.Invoke(new Action(() => { _statStrip.Items[2].PerformClick(); }));
                 else StopMonitor();
            }
        }
        /// <summary>
        /// EVENTHANDLER
        /// Method is the handler for the thread that handles the progress bar monitor, this method handles
        /// the lenth op controls update of the progress bar in sync with the real progress bar on the status strip
        /// </summary>
        /// <param name="sender">Object that has raised the event</param>
        /// <param name="e">Event arguments</param>
        private void _progBarMonitorThread_DoWork(Object sender, DoWorkEventArgs e)
        {
            // The starting value is taken before the loop, and after that only the growth is
            // applied. A source bar going from 30 to 45 increments the panel by 15.
            Int32 pBarVal = _progBar?.Value ?? 0;
            // The progress dialog path assigns no panel: there the dialog takes the source bar's
            // maximum and value on each change, until the monitor stops or the worker is cancelled.
            if (_lenOpCtrl == null)
            {
                Int32 shown = -1;
                while (LenthyOpMonitorActive && _lenOpProgDialogue != null && !((BackgroundWorker)sender).CancellationPending)
                {
                    try
                    {
                        if (_progBar.Value != shown)
                        {
                            shown = _progBar.Value;
                            _parentForm.Invoke(new Action(() => { _lenOpProgDialogue.Maximum = (UInt64)_progBar.Maximum; _lenOpProgDialogue.Value = (UInt64)shown; }));
                        }
                    }
                    catch (ObjectDisposedException) { break; }
                    catch { }
                }
                return;
            }
            _lenOpCtrl.Invoke(new Action(() => { _lenOpCtrl.SetStatusBarValue(pBarVal); }));
            // The loop polls with no sleep and stops when the monitor is stopped or the panel is
            // disposed.
            while (LenthyOpMonitorActive && _lenOpCtrl != null)
            {
                ShowCancelButton = _statStrip.Items[2].Visible;
                try
                {
                    // For when the total length of operation is unknown
                    if ((_progBar != null) && _progBar.Maximum != _lenOpCtrl.ProgBarMax)
                        _lenOpCtrl.Invoke(new Action(() => { _lenOpCtrl.ProgBarMax = _progBar.Maximum; }));
                    // Increment the progress bar when the value has grown
                    if ((_progBar?.Value ?? 0) > pBarVal)
                    {
                        _lenOpCtrl.Invoke(new Action(() => { _lenOpCtrl.IncrementStatusBar(_progBar.Value - pBarVal); }));
                        pBarVal = _progBar.Value;
                    }
                }
                catch (ObjectDisposedException) { break; }
                catch { }
            }
        }
        /// <summary>
        /// Dispose method handles the dipose of the lengthyOpCtrl and its controls, killing the progress bar 
        /// monitor and the clear of each active event in the monitor
        /// </summary>
        public void Dispose()
        {
            // The IsDisposing flag blocks re-entry during teardown, then it is cleared.
            if (IsDisposing) return;
            IsDisposing = true;
            // Unsubscribe from the elapsed event
            _preLengthyOpTimer.Elapsed -= _preLengthyOpTimer_Elapsed;
            _preLengthyOpTimer.Enabled = false;
            // Unsubscribe from the statstrip text change event
            if (_statStrip != null) _statStrip.Items[0].TextChanged -= LengthyOperationMonitor_TextChanged;
            // Kill the progress bar monitoring
            KillProgMonThread();
            _lenOpProgDialogue?.Dispose();
            // Dispose of the control
            if (_lenOpCtrl != null)
            {
                if (!_lenOpCtrl.IsDisposed || !_lenOpCtrl.Disposing)
                {
                    if(_parentForm.Controls.Contains(_lenOpCtrl)) _parentForm.Controls.Remove(_lenOpCtrl);
                    _lenOpCtrl.Dispose();
                }
            }
            // Unsubscribe from the call back event
            if (_isMonitoringCallbackCmd && _callbackHandler != null)
                _callbackHandler.CallbackCommand.Callback -= CallbackCommand_Callback;
            IsDisposing = false;
        }

    }
}
