/*
 * Watches command execution through the engine's command manager and shows a
 * LengthyOperationMonitor while a monitorable command runs or the status bar text names a
 * monitorable operation. Command-executing events record each command GUID with its batch
 * arguments, and add callback-capable monitorable commands, in static collections shared by all
 * instances. Command-executed events remove these entries, close the monitor for callback commands
 * and reset ActiveMonitoredStdCmd. Changes to the status strip's first item text, clicks on its
 * third item and its visibility drive opening, cancelling and closing the monitor. Completion
 * events also raise UserDeviceAdded for device commands and clear SourceUploadDeviceId after a
 * source upload; Init must run first.
 */
using FenveZa.Elrevia.Customisation.SystemEventHandlers;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Commands;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using System.Windows.Forms;

namespace FenveZa.Elrevia.Customisation.OperationMonitor
{
    [SystemInterface("FenveZa.Elrevia.Customisation.SystemEventHandlers.LengthyOperationManager")]
    [TypeGuid("{185C265B-1C12-4FEB-AEC2-A3FB54FC3B83}")]
    internal class OperationManager : BaseSystemEventHandler, IOperationManager
    {

        #region Properties

        /// <summary>
        /// Empty while nothing is monitored; otherwise the monitored command's GUID or
        /// _defaultActiveCmdId.
        /// </summary>
        public Guid ActiveMonitoredStdCmd { get; private set; } = Guid.Empty;
        private static List<Guid> _executingCmds = new List<Guid>();
        /// <summary>
        /// Keyed by command GUID, so a command already running is not added again and its first
        /// completion removes it; writes are locked but reads are not.
        /// </summary>
        private static Dictionary<Guid, string[]> _executingBatchCommands = new Dictionary<Guid, string[]>();
        /// <summary>
        /// Handlers for monitorable commands that implement ICallbackCommand, removed when the
        /// command completes.
        /// </summary>
        private static List<CallbackCommandHandler> _executingCallbackCommands = new List<CallbackCommandHandler>();

        #endregion

        #region Constructors

        
        public OperationManager()
        {

        }
        #endregion

        public event EventHandler DownloadCancelled;
        public event EventHandler<UserDeviceAddedEventArgs> UserDeviceAdded;

        /// <summary>
        /// Set in a finally block, so the status strip hooks are tried only once, even when the
        /// strip was unavailable or hooking threw.
        /// </summary>
        internal Boolean LengthyOperationMonitorInitiated;
        /// <summary>
        /// While a monitor is being created, the active-monitor check in the text handler does not
        /// stop reentrant calls.
        /// </summary>
        private static Boolean _creatingLenOpMon;
        /// <summary>
        /// Stops CloseLenOpMonitor from reentering while it stops and disposes the monitor.
        /// </summary>
        private static Boolean _closingLenOpMon;
        private String _lastStatusMessage;
        public static LengthyOperationMonitor LenOpMon;

        /// <summary>
        /// Used as ActiveMonitoredStdCmd when a monitor is started from status text without an
        /// identifiable command.
        /// </summary>
        private static Guid _defaultActiveCmdId = new Guid("{4BD2A035-8642-45BE-B4DB-ADA2607BBC04}");

        /// <summary>
        /// Null when running without UI, when the status bar is missing or not a StatusStrip, or
        /// when it has no items; each access checks again.
        /// </summary>
        private StatusStrip _statStrip
        {
            get
            {
                if (!CoreHelper.IsRunningNoUi())
                {
                    if (APEnvironment.StatusBar != null)
                    {
                        if ((APEnvironment.StatusBar as StatusStrip)?.Items.Count > 0)
                        {
                            return (StatusStrip) APEnvironment.StatusBar;                           
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Null until an engine exists, or if its command manager is not an ICommandManager12.
        /// </summary>
        private static ICommandManager12 CmdManager
        {
            get
            {
                return SystemInstances.EngineOrNull?.CommandManager as ICommandManager12;
            }
        }

        /// <summary>
        /// A new list copied from the tracked keys on each call, in the dictionary's order.
        /// </summary>
        public List<Guid> ExecutingCommands => _executingBatchCommands.Keys?.Cast<Guid>()?.ToList();

        public Dictionary<Guid, string[]> ExecutingBatchCommands => _executingBatchCommands;

        public bool IsImportingPLCopenXML => ExecutingCommands.Contains(CommandGuids.Elrevia.ImportPLCopenXMLCommand);

        public IDeviceIdentification SourceUploadDeviceId { get; set; }

        /// <summary>
        /// After clearing, the completion of a previously tracked command is ignored by
        /// CmdManager_CommandExecuted. Its callback handler is removed as well, but
        /// ActiveMonitoredStdCmd is not reset.
        /// </summary>
        public void KillLenOpCtrl(bool clearMonitoredCommands = false)
        {
            CloseLenOpMonitor();
            if (clearMonitoredCommands)
            {
                lock (_executingBatchCommands)
                {
                    _executingBatchCommands.Clear();
                }
                _executingCallbackCommands.Clear();
            }
        }

        /// <summary>
        /// Dropped when no monitor exists.
        /// </summary>
        public void CommsError(bool hasCommError)
        {
            if (LenOpMon != null)
            {
                LenOpMon.SetCommsError(hasCommError);
            }
        }


        #region Override
        /// <summary>
        /// Subscribes only if the command manager is already available; nothing here tries again
        /// later.
        /// </summary>
        internal override void Init()
        {
            if (CmdManager != null)
            {
                CmdManager.CommandExecuting += CmdManager_CommandExecuting;
                CmdManager.CommandExecuted += CmdManager_CommandExecuted;
            }      
        }
        #endregion

        #region Events

        private void CmdManager_CommandExecuted(object sender, CommandExecutedEventArgs e)
        {            
            if (_executingBatchCommands.ContainsKey(e.CommandGuid))
            {
                lock (_executingBatchCommands)
                {
                    _executingBatchCommands.Remove(e.CommandGuid);
                }

                CallbackCommandHandler cmd = _executingCallbackCommands.FirstOrDefault(c => c.CmdId == e.CommandGuid);
                // Only callback-tracked commands close the monitor here; in this class, other
                // monitors close through the strip click, the strip being hidden, or
                // KillLenOpCtrl.
                if (cmd != null)
                {
                    _executingCallbackCommands.Remove(cmd);
                    CloseLenOpMonitor();  
                }
                // The default id names no command that could finish, so any tracked command ends
                // it; the monitor's panel waits for an empty id.
                if (LenOpMon == null || ActiveMonitoredStdCmd == e.CommandGuid || ActiveMonitoredStdCmd == _defaultActiveCmdId)
                {
                    ActiveMonitoredStdCmd = Guid.Empty;
                }
            }

            if (e.CommandGuid == CommandGuids.Elrevia.PlugDeviceCommand || e.CommandGuid == CommandGuids.Elrevia.AddDeviceUserCommand)
            {
                // Both device commands need at least six batch arguments, though only index 1 is
                // read, and only when plugging.
                if (e.BatchArguments.Count() >= 6)
                {
                    Guid deviceGuid = Guid.Empty;
                    if (e.CommandGuid == CommandGuids.Elrevia.PlugDeviceCommand)
                    {
                        if (Guid.TryParse(e.BatchArguments[1], out Guid outputDeviceGuid))
                        {
                            deviceGuid = outputDeviceGuid;
                        }
                    }
                    else
                    {
                        // When a device is added, its GUID is read from a non-public DeviceGuid
                        // property by reflection; if that is absent or not a Guid, deviceGuid
                        // stays Empty and no event is raised.
                        object deviceGuidObject = e.Command.GetType()?.GetProperty("DeviceGuid", BindingFlags.NonPublic | BindingFlags.Instance)
                            ?.GetValue(e.Command);

                        if (deviceGuidObject is Guid guid)
                        {
                            deviceGuid = guid;
                        }
                    }
                    
                    if (deviceGuid != Guid.Empty)
                    {
                        OnUserDeviceAdded(new UserDeviceAddedEventArgs(deviceGuid,
                            APEnvironment.PrimaryProjectHandle));
                    }
                }
            }

            if (e.CommandGuid == CommandGuids.Elrevia.SourceUploadCommand)
            {
                SourceUploadDeviceId = null;
            }

        }

        private void CmdManager_CommandExecuting(object sender, CommandExecutingEventArgs e)
        {
            bool isCallBackCommand = false;
            // A command that is already tracked is neither added again nor registered again for
            // callbacks.
            if (!_executingBatchCommands.ContainsKey(e.CommandGuid))
            {
                lock (_executingBatchCommands)
                {
                    _executingBatchCommands.Add(e.CommandGuid, e.BatchArguments);
                }

                if (MonitorableCommands.CommandGuids.ContainsValue(e.CommandGuid))
                {
                    if (e.Command is ICallbackCommand callback)
                    {
                        _executingCallbackCommands.Add(new CallbackCommandHandler(e.CommandGuid, callback));
                        isCallBackCommand = true;
                    }
                }

            }
            
            //Creates the Lengthy Operation Monitor
            if (CoreHelper.IsRunningNoUi())
            {
                // Without UI the commands are still tracked above, but no status strip hooks or
                // monitor are set up.
                return;
            }
            if (!LengthyOperationMonitorInitiated)
            {
                try
                {          
                    if(_statStrip != null)
                    {
                        // Item 0's text drives monitor creation, a click on item 2 cancels, and
                        // hiding the strip closes the monitor; _statStrip only checks for at least
                        // one item, and any exception here is ignored.
                        _statStrip.Items[0].TextChanged += OnStatusStripTextValue_TextChanged;
                        _statStrip.Items[2].Click += OperationManager_Click;
                        _statStrip.VisibleChanged += StatusBar_VisibleChanged;
                    }
                }
                catch (Exception)
                {
                    //Do nothing
                }
                finally
                {
                    LengthyOperationMonitorInitiated = true;
                }
            }

            if (isCallBackCommand)
            {
                // Override args make the text handler run even when the strip is hidden, so a
                // callback command gets its monitor at once.
                OnStatusStripTextValue_TextChanged(this, new StatusStripOverrideEventArgs(true));
            }
        }

        /// <summary>
        /// Only closes the monitor and raises DownloadCancelled; nothing here stops the command
        /// itself.
        /// </summary>
        private void OperationManager_Click(object sender, EventArgs e)
        {
            CloseLenOpMonitor();
            OnDownloadCancelled(new EventArgs());
        }

        private void StatusBar_VisibleChanged(object sender, EventArgs e)
        {
            if (!_statStrip.Visible)
            {
                CloseLenOpMonitor();
            }
        }

        private void OnStatusStripTextValue_TextChanged(object sender, EventArgs e)
        {
            // One monitor at a time: while one is active, text changes are ignored unless a
            // monitor is being created.
            if (LenOpMon?.LenthyOpMonitorActive == true && !_creatingLenOpMon)
            {
                return;
            }

            // Recorded before the visibility check, so the last text is kept even when no monitor
            // starts.
            _lastStatusMessage = _statStrip?.Items[0].Text;

            if (!(e is StatusStripOverrideEventArgs) && !(_statStrip?.Visible ?? false))
            {
                return;
            }


            Guid activeMonitorableCmd = Guid.Empty;

            // Tracked monitorable commands are checked before the status text; if neither matches,
            // no monitor starts.
            if (!MonitorableCmdIsActive(out activeMonitorableCmd) &&
                !MonitorableStatusIsActive(_lastStatusMessage ?? "", out activeMonitorableCmd))
            {
                return;
            }

            _creatingLenOpMon = true;
            CallbackCommandHandler callbackCmd = _executingCallbackCommands.FirstOrDefault(c => c.CmdId == activeMonitorableCmd);
            // A callback command gets a monitor bound to its handler; otherwise the monitor reads
            // the status strip, and ActiveMonitoredStdCmd falls back to _defaultActiveCmdId when
            // status text matched but no command could be picked.
            if (callbackCmd != null)
            {
                ActiveMonitoredStdCmd = callbackCmd.CmdId;
                LenOpMon = new LengthyOperationMonitor(callbackCmd);
                LenOpMon?.StartMonitor();
            } else
            {
                if (activeMonitorableCmd != Guid.Empty)
                {
                    ActiveMonitoredStdCmd = activeMonitorableCmd;
                }
                else
                {
                    ActiveMonitoredStdCmd = _defaultActiveCmdId;
                }
                LenOpMon = new LengthyOperationMonitor(_statStrip);
                LenOpMon.StartMonitor();
            }
            _creatingLenOpMon = false;
        }

        private void OnDownloadCancelled(EventArgs e)
        {
            DownloadCancelled?.Invoke(this, e);
        }

        private void OnUserDeviceAdded(UserDeviceAddedEventArgs e)
        {
            UserDeviceAdded?.Invoke(this, e);
        }

        #endregion

        #region Functions

        private void CloseLenOpMonitor()
        {
            // Also returns when already closing, so status or visibility events raised while
            // stopping do not close the monitor twice.
            if (LenOpMon == null || _closingLenOpMon) return;

            _closingLenOpMon = true;
            try
            {
                if (LenOpMon.LenthyOpMonitorActive)
                {
                    LenOpMon.StopMonitor();
                }
            }
            finally
            {
                // Runs even if StopMonitor throws, so LenOpMon is always cleared and the guard is
                // reset.
                DisposeLengthyOperationMonitor();
                _closingLenOpMon = false;
            }
        }

        private void DisposeLengthyOperationMonitor()
        {
            // Requires LenOpMon to be non-null, which CloseLenOpMonitor ensures; the field is
            // cleared either way.
            if (!LenOpMon.IsDisposing)
            {
                LenOpMon.Dispose();
            }
            LenOpMon = null;                      
        }

        /// <summary>
        /// Picks the first tracked command found in MonitorableCommands, in the snapshot's order.
        /// </summary>
        private bool MonitorableCmdIsActive(out Guid activeMonitorableCmd)
        {
            activeMonitorableCmd = Guid.Empty;
            foreach (Guid cmdId in ExecutingCommands)
            {
                if (MonitorableCommands.CommandGuids.ContainsValue(cmdId))
                {
                    activeMonitorableCmd = cmdId;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches when the status text contains any StatusStrings value. The GUID is the only
        /// executing command; with several running, the selected-application login is preferred
        /// over the active-application login. For example, two other commands running leave the
        /// GUID Empty yet return true, and the caller then uses _defaultActiveCmdId.
        /// </summary>
        private bool MonitorableStatusIsActive(string statusMessage, out Guid cmdGuid)
        {
            cmdGuid = Guid.Empty;
            foreach (KeyValuePair<string,string> status in MonitorableCommands.StatusStrings)
            {
                if (statusMessage.Contains(status.Value))
                {
                    if (ExecutingCommands.Count >= 1)
                    {
                        if (ExecutingCommands.Count == 1)
                        {
                            cmdGuid = ExecutingCommands[0];
                        }
                        else if (ExecutingCommands.Contains(CommandGuids.Elrevia.LoginSelectedApplicationCommand))
                        {
                            cmdGuid = CommandGuids.Elrevia.LoginSelectedApplicationCommand;
                        }
                        else if (ExecutingCommands.Contains(CommandGuids.Elrevia.LoginActiveApplicationCommand))
                        {
                            cmdGuid = CommandGuids.Elrevia.LoginActiveApplicationCommand;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the key of the first StatusStrings entry whose value occurs in the text, or null
        /// and false.
        /// </summary>
        private bool MonitorableStatusIsActive(string statusMessage, out String op)
        {         
            foreach (KeyValuePair<string, string> status in MonitorableCommands.StatusStrings)
            {
                if (statusMessage.Contains(status.Value))
                {
                    op = status.Key;
                    return true;
                }
            }
            op = null;
            return false;
        }

        #endregion

    }
}
