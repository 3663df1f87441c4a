namespace FenveZa.Elrevia.Comms
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using _3S.ElreVia.ApplicationObject;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.LanguageModel;
    using _3S.ElreVia.Core.Messages;
    using _3S.ElreVia.Core.Online;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.DeviceObject;
    using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
    using FenveZa.ElreVia.Comms;
    using FenveZa.ElreVia.Comms.CustomCommands.SourceTransfer;
    using FenveZa.ElreVia.Comms.Properties;
    using FenveZa.Comms.DupMessages;
    using FenveZa.CommsServer;
    using FenveZa.MachineControlStudio.Common.Helpers;

    /// <summary>
    /// The implementation of the Online Application Instance for DUP protocol.
    /// </summary>
    [TypeGuid("{9AF44281-8DCD-46ab-91C2-9A82BC8B2313}")]
    public class DupOnlineApplication : ICustomOnlineApplication, IOnlineApplication, IOnlineApplication14, IOnlineApplication13, IOnlineApplication12, IOnlineApplication11, IOnlineApplication10, IOnlineApplication9, IOnlineApplication8, IOnlineApplication7, IOnlineApplication6, IOnlineApplication5, IOnlineApplication4, IOnlineApplication3, IOnlineApplication2, IDisposable, IParameterValueManagerProvider, IOnlineCtApplication
    {
        /// <summary>
        /// Timer shared by all instances, used to poll the device status and the monitoring values.
        /// </summary>
        private static Timer _readStatusTimer;

        /// <summary>
        /// The time interval in millisecs between timer event calls.
        /// </summary>
        private const int ReadStatusTimerTickTime = 600;

        /// <summary>
        /// True if this object has been disposed, or faulted.
        /// </summary>
        private bool _bDisposed;

        /// <summary>
        /// True if already in timer elapsed method.
        /// </summary>
        private bool _bInTimerElapsed;

        /// <summary>
        /// Guid of OnlineApplicationObject.
        /// </summary>
        private Guid _onlapplobjectguid;

        /// <summary>
        /// Reference to OnlineDevice object.
        /// </summary>
        private IOnlineDevice5 _onlineDevice;

        /// <summary>
        /// True is we're logged in on the device.
        /// </summary>
        private bool _bLoggedIn;

        /// <summary>
        /// Session ID of application.
        /// </summary>
        private uint _dwSessionId;

        /// <summary>
        /// Application state.
        /// </summary>
        private ApplicationState _appState;

        /// <summary>
        /// OperatingState of application.
        /// </summary>
        private OperatingState _opState;

        /// <summary>
        /// Current data location (POU & offset) in controller program.
        /// </summary>
        private DataLocation _dlCurrentPosition;

        /// <summary>
        /// A Guid representing the code changes.
        /// </summary>
        private Guid _guidCode = Guid.Empty;

        /// <summary>
        /// A Guid representing the structure changes (via online change)
        /// </summary>
        private Guid _guidData = Guid.Empty;

        /// <summary>
        /// True if an asynchronous read-status request is going on.
        /// </summary>
        private bool _bReadStatusInProgress;

        /// <summary>
        /// True if an asynchronous read-monitored-values request is going on.
        /// </summary>
        private bool _bReadMonitoringValuesInProgress;

        /// <summary>
        /// Just logged in? Flag for earlier update notification of application state and position.
        /// </summary>
        private bool _justLoggedIn;

        /// <summary>
        /// The mon exp ready to send
        /// </summary>
        private readonly MonitoringHelper _monitoringHelper = new MonitoringHelper();

        /// <summary>
        /// Stamp of the last time monitoring values were requested
        /// </summary>
        private DateTime _monitoringTimeStamp = DateTime.Now;

        /// <summary>
        /// True while the device is considered connected.
        /// </summary>
        private bool _deviceConnected = true;

        /// <summary>
        /// True if we're downloading
        /// </summary>
        private bool _bDownloading;

        /// <summary>
        /// Component constructor.
        /// </summary>
        public DupOnlineApplication()
        {
            // The timer is static and created only by the first instance; every later instance
            // only adds its handler, so the one 600 ms tick drives all open applications.
            if (_readStatusTimer == null)
            {
                _readStatusTimer = new Timer() { Interval = ReadStatusTimerTickTime };
                _readStatusTimer.Start();
            }

            // Each instance subscribes here and must unsubscribe in Dispose, otherwise the static
            // timer keeps the instance alive and keeps calling it.
            _readStatusTimer.Tick += this.OnTimerElapsed;

        }

        /// <summary>
        /// Disposes the object
        /// </summary>
        public void Dispose()
        {
            // Unregister at OnlineDevice object
            if (_onlineDevice != null)
            {
                // Unsubscribing before releasing the service prevents status callbacks from
                // reaching a disposed instance.
                _onlineDevice.GetOnlineService().ReadStatusDone -= this.ReadStatusDone;

                // Release our reference on the online device.
                _onlineDevice.ReleaseOnlineService();
            }

            // Without this the static timer would keep this disposed instance reachable and keep
            // invoking its tick handler.
            _readStatusTimer.Tick -= this.OnTimerElapsed;

            _bDisposed = true;
        }

        /// <summary>
        /// Called by the ApplicationManager after creation of the online application object.
        /// Registers the online application object.
        /// </summary>
        /// <param name="onlineApplicationObject">Online application object that allows this application instance to register itself.</param>
        public void Initialize(IOnlineApplicationObject onlineApplicationObject)
        {
            if (onlineApplicationObject == null)
            {
                throw new ArgumentNullException("onlineApplicationObject");
            }

            // Register at ApplicationManager
            _onlapplobjectguid = onlineApplicationObject.ApplicationGuid;
        }

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>) Returns the GUID of the application object in the project.
        /// </summary>
        public Guid ApplicationGuid
        {
            get { return _onlapplobjectguid; }
        }

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>) Returns the online device instance into which the application is downloaded.
        /// </summary>
        public IOnlineDevice OnlineDevice
        {
            get { return _onlineDevice; }
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication"/>) Returns the Code-Id of the downloaded application.
        /// </summary>
        public Guid CodeId
        {
            get { return _guidCode; }
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication"/>) Returns the Data-Id of the downloaded application.
        /// </summary>
        public Guid DataId
        {
            get { return _guidData; }
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication12"/>, <see cref="IOnlineApplication"/>) Returns the session-id of the logged-in application or zero if the client is not logged in.
        /// </summary>
        public int ApplicationSessionId
        {
            get { return (int)_dwSessionId; }
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication"/>) Returns true if the client is logged in on the device.
        /// </summary>
        public bool IsLoggedIn
        {
            get { return _bLoggedIn; }
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication"/>) Returns a list of online variables belonging to this application in a valid state.
        /// </summary>
        public IOnlineVarRef[] PreparedVarRefs
        {
            get
            {
                List<IOnlineVarRef> prepared = new List<IOnlineVarRef>();
                // Only expressions with a pending prepared value are returned, each wrapped in a
                // new online watch.
                foreach (IMonitoringExpression expression in _monitoringHelper.WatchList.GetExpressions())
                {
                    if (expression.PreparedValue != null)
                    {
                        prepared.Add(SystemInstances.OnlineMgr.CreateWatch(expression.VarRef)); // create an online variable
                    }
                }
                IOnlineVarRef[] varrefsPrepared = new IOnlineVarRef[prepared.Count];
                prepared.CopyTo(varrefsPrepared);
                return varrefsPrepared;
            }
        }

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>, <see cref="IOnlineApplication2"/>)
        /// </summary>
        public ApplicationState ApplicationState
        {
            get { return _appState; }
            set
            {
                if (this._appState != value)
                {
                    _appState = value;
                    OnApplicationStateChanged(new OnlineEventArgs(this.ApplicationGuid));
                }
            }
        }

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>, <see cref="IOnlineApplication2"/>)
        /// </summary>
        public OperatingState OperatingState
        {
            get { return _opState; }
        }

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>, <see cref="IOnlineApplication2"/>)
        /// </summary>
        public IDataLocation CurrentPosition
        {
            get { return _dlCurrentPosition; }
        }

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>, <see cref="IOnlineApplication2"/>)
        /// </summary>
        public int CurrentHitCount
        {
            get { return -1; }
        }

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>, <see cref="IOnlineApplication2"/>)
        /// </summary>
        public ICallStackEntry[] CallStack
        {
            get { return new ICallStackEntry[0]; }
        }

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>, <see cref="IOnlineApplication2"/>)
        /// </summary>
        public string CurrentInstancePath
        {
            get { return null; }
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication"/>) Returns the VarRef belonging to the current execution position.
        /// </summary>
        public IVarRef CurrentInstanceVarRef
        {
            get { return null; }
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication12"/>, <see cref="IOnlineApplication"/>) Creates the application on the device with the given parent name.
        /// </summary>
        /// <param name="stParentObjectName">Parent name.</param>
        public void CreateAppOnDevice(string stParentObjectName)
        {
            // The DupOnlineApplication class doesn't support independent creation
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication"/>) Login on the device.
        /// </summary>
        /// <param name="bTest">True if login is for test purposes only.</param>
        /// <returns>True if login succeeded.</returns>
        public bool Login(bool bTest)
        {
            if (_bDisposed == true)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            // Both the flag and a non-zero session id must be set to count as logged in; a stale
            // flag with session id zero lets a new login go ahead.
            if ((_bLoggedIn == true) && (_dwSessionId != 0))
            {
                throw new InvalidOperationException("Already logged in");
            }

            try
            {
                OnBeforeApplicationLogin(new OnlineCancelEventArgs(ApplicationGuid));

                if (_onlineDevice == null)
                {
                    IOnlineManager onlmgr = SystemInstances.OnlineMgr;
                    // The online device is looked up through the application object's device guid;
                    // if the application object cannot be found this call throws, which the catch
                    // below handles like any other login failure.
                    _onlineDevice = (IOnlineDevice5)onlmgr.GetOnlineDevice(GetOnlApplObjectFromGuid(_onlapplobjectguid).DeviceGuid);
                    if (_onlineDevice == null)
                    {
                        throw new InvalidOperationException("Failed to find the online device");
                    }

                    // The shared connection and the status subscription are made only once per
                    // device reference; Logout clears _onlineDevice, so the next login subscribes
                    // afresh.
                    _onlineDevice.SharedConnect(this);
                    _onlineDevice.GetOnlineService().ReadStatusDone += this.ReadStatusDone;
                }

                if (_onlineDevice.GetOnlineService().Login(out _guidCode, out _guidData, out _dwSessionId))
                {
                    _bLoggedIn = true;
                    _onlineDevice.AfterDeviceLogout += this.AfterDeviceLogout;

                    // Forces the next status reply to raise all three change events even when the
                    // values match the ones held before login, so views refresh at once.
                    _justLoggedIn = true;
                    if (!_deviceConnected)
                    {
                        _deviceConnected = true;
                    }

                    OnAfterApplicationLogin(new OnlineEventArgs(ApplicationGuid));
                }
                else
                {
                    // The service refused the login without throwing: the connection and the
                    // status subscription made for it are released as on a failure.
                    _bLoggedIn = false;
                    _onlineDevice.AfterDeviceLogout -= this.AfterDeviceLogout;
                    _onlineDevice.GetOnlineService().ReadStatusDone -= this.ReadStatusDone;
                    _onlineDevice.SharedDisconnect(this);
                    _onlineDevice = null;
                }
            }
            catch (Exception)
            {
                IOnlineDevice5 device = _onlineDevice;
                _onlineDevice = null;
                _bLoggedIn = false;

                if (device != null)
                {
                    device.AfterDeviceLogout -= this.AfterDeviceLogout;
                    device.SharedDisconnect(this);
                }

                throw;
            }
            finally
            {
                // The timer may have been stopped by a download that did not finish, so it is
                // restarted after every successful login.
                if (_bLoggedIn)
                {
                    // Restart read status
                    if (_readStatusTimer != null && !_readStatusTimer.Enabled)
                    {
                        _readStatusTimer.Start();
                    }
                }
            }

            return _bLoggedIn;
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication"/>) Logoff from the device.
        /// </summary>
        public void Logout()
        {
            Logout(false);
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication3"/>, <see cref="IOnlineApplication"/>) Downloads the application to the device.
        /// </summary>
        /// <param name="bOnlineChange">True if download is only an online change.</param>
        public void Download(bool bOnlineChange)
        {
            Download(bOnlineChange, true);
        }


        /// <summary>
        /// (Interface <see cref="IOnlineApplication3"/>, <see cref="IOnlineApplication"/>) Writes a list of variables.
        /// </summary>
        /// <param name="ovrs">Variables to write.</param>
        public void WriteVariables(IOnlineVarRef[] ovrs)
        {
            if (_bDisposed == true)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            if (!this.IsLoggedIn)
            {
                throw new ApplicationNotLoggedInException("Not logged in");
            }

            ILanguageModelManager lmm = SystemInstances.LanguageModelMgr;
            Guid guidData = Guid.Empty;
            Guid guidCode = Guid.Empty;
            lmm.GetDownloadIds(this.ApplicationGuid, ref guidData, ref guidCode);
            IMonitoringExpression[] exps = SystemInstances.OnlineMgr.GetMonitoringExpressions(ovrs);

            ArrayList writtenExps = new ArrayList();
            for (int i = 0; i < exps.Length; i++)
            {
                // Only prepared values that are not forced are considered; PreparedValue is
                // cleared afterwards so a value is not written twice.
                if (exps[i].PreparedValue != null && !exps[i].Forced)
                {
                    IAddressInfo addressInfo = exps[i].VarRef.AddressInfo;
                    if (addressInfo is IAbsoluteAddressInfo absAddrInfo)
                    {
                        // Whole values are accepted when the prepared data fits the address size;
                        // a bit access (offset not 255) accepts exactly one byte.
                        if (absAddrInfo.Size > 0 && absAddrInfo.BitOffset == 255)
                        {
                            if (exps[i].PreparedRawValue.Length <= absAddrInfo.Size)
                            {
                                writtenExps.Add(exps[i]);
                            }
                        }
                        else
                        {
                            byte[] data = exps[i].PreparedRawValue;
                            if (data.Length == 1)
                            {
                                writtenExps.Add(exps[i]);
                            }
                        }
                    }
                    else
                    {
                        if (addressInfo is IStackRelativeAddressInfo || addressInfo is IPropertyAddressInfo || addressInfo is IDeRefAccessInfo2)
                        {
                            SystemInstances.Engine.MessageService.Error("Unsupported type of addressInfo '" + addressInfo.GetType().FullName);
                        }
                        else
                        {
                            SystemInstances.Engine.MessageService.Error("Unknown type of addressInfo '" + addressInfo.GetType().FullName);
                        }
                    }
                }
            }
            if (writtenExps.Count > 0)
            {
                IOnlineDevice5 dev = this.OnlineDevice as IOnlineDevice5;
                if (dev == null)
                {
                    throw new InvalidCastException("Current device does not implement IOnlineDevice5");
                }
                // The full input array is passed to the device, not only the checked expressions;
                // the checks decide whether anything is written at all.
                dev.WriteVariables(ovrs);
                foreach (IMonitoringExpression expression in writtenExps)
                {
                    expression.PreparedValue = null;
                }
                if (OnWritingVariables != null)
                {
                    OnWritingVariables(this, new OnlineEventArgs(this.ApplicationGuid));
                }
            }
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication10"/>, <see cref="IOnlineApplication9"/>, <see cref="IOnlineApplication8"/>, <see cref="IOnlineApplication7"/>, <see cref="IOnlineApplication6"/>, <see cref="IOnlineApplication5"/>, <see cref="IOnlineApplication3"/>, <see cref="IOnlineApplication"/>) Starts the execution.
        /// </summary>
        public void Start()
        {
            StartApplication(ApplicationStartOption.None);
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication10"/>, <see cref="IOnlineApplication9"/>) Starts the execution.
        /// </summary>
        /// <param name="option">Space where option flags for starting are defined.</param>
        /// <returns>True if application successfully starts.</returns>
        public bool StartApplication(ApplicationStartOption option = ApplicationStartOption.None)
        {
            if (_bDisposed == true)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            if (!_bLoggedIn)
            {
                throw new ApplicationNotLoggedInException("Not logged in");
            }


            // The known position is cleared and reported before starting because it no longer
            // applies once the program runs.
            _dlCurrentPosition = null;
            OnCurrentPositionChanged(new OnlineEventArgs(this.ApplicationGuid));

            return _onlineDevice.GetOnlineService().StartApplication(option);
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication3"/>, <see cref="IOnlineApplication"/>) Stops a running application.
        /// </summary>
        public void Stop()
        {
            if (_bDisposed == true)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            if (!_bLoggedIn)
            {
                throw new ApplicationNotLoggedInException("Not logged in");
            }

            _onlineDevice.GetOnlineService().StopApplication();
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication3"/>, <see cref="IOnlineApplication"/>) Performs the given reset option on this instance.
        /// </summary>
        /// <param name="option">Type of reset to perform.</param>
        public void Reset(ResetOption option)
        {
            if (_bDisposed == true)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            switch (option)
            {
                case ResetOption.Warm:
                    _onlineDevice.GetOnlineService().ResetWarm();
                    if (AfterApplicationReset != null)
                    {
                        AfterApplicationReset(this, new OnlineResetEventArgs(this.ApplicationGuid, option));
                    }
                    break;

                case ResetOption.Origin:

                    // Origin reset deletes the user program and force-logs out, but only when
                    // logged in; the reset event is raised either way.
                    if (_bLoggedIn)
                    {
                        Stop();
                        _onlineDevice.GetOnlineService().DeleteUserProgram();
                        this.Logout(true);
                    }

                    if (AfterApplicationReset != null)
                    {
                        AfterApplicationReset(this, new OnlineResetEventArgs(this.ApplicationGuid, option));
                    }

                    break;
                case ResetOption.Cold:
                    // Cold reset is rejected; any other option falls to default.
                    throw new Exception("Reset Cold not supported");
                default:
                    throw new Exception("Reset Origin not supported");
            }
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication3"/>, <see cref="IOnlineApplication"/>) Adds an expression (possibly containing symbolic parts) for permanent monitoring
        /// </summary>
        /// <param name="monexp">Monitoring expression to be added.</param>
        public void AddMonitoringExpression(IMonitoringExpression monexp)
        {
            _monitoringHelper.AddMonitoringExpression(monexp);
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication3"/>, <see cref="IOnlineApplication"/>) Removes an expression for permanent monitoring.
        /// </summary>
        /// <param name="monexp">Monitoring expression to be removed.</param>
        public void RemoveMonitoringExpression(IMonitoringExpression monexp)
        {
            _monitoringHelper.RemoveMonitoringExpression(monexp);
        }

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>, <see cref="IOnlineApplication2"/>)
        /// </summary>
        public event BeforeApplicationLoginEventHandler BeforeApplicationLogin;

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>, <see cref="IOnlineApplication2"/>)
        /// </summary>
        public event AfterApplicationLoginEventHandler AfterApplicationLogin;

        /// <summary>
        /// (Interface <see cref="IOnlineApplication2"/>) Occurs before logout from online application happens.
        /// </summary>
        public event BeforeApplicationLogoutEventHandler BeforeApplicationLogout;

        /// <summary>
        /// (Interface <see cref="IOnlineApplication2"/>) Occurs after logout from online application happend.
        /// </summary>
        public event AfterApplicationLogoutEventHandler AfterApplicationLogout;

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>, <see cref="IOnlineApplication2"/>)
        /// </summary>
        public event ApplicationStateChangedEventHandler ApplicationStateChanged;

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>, <see cref="IOnlineApplication2"/>)
        /// </summary>
        public event OperatingStateChangedEventHandler OperatingStateChanged;

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>, <see cref="IOnlineApplication2"/>)
        /// </summary>
        public event CurrentPositionChangedEventHandler CurrentPositionChanged;

        /// <summary>
        /// Called when the variable flow control window enabled state is changed
        /// </summary>
        public event EventHandler FlowControlEnabledChanged;

        /// <summary>
        /// Raises the <see cref="AfterApplicationLogin"/> event.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        private void OnAfterApplicationLogin(OnlineEventArgs args)
        {
            if (AfterApplicationLogin != null)
            {
                AfterApplicationLogin(this, args);
            }
        }

        /// <summary>
        /// Raises the <see cref="BeforeApplicationLogin"/> event.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        private void OnBeforeApplicationLogin(OnlineCancelEventArgs args)
        {
            if (BeforeApplicationLogin != null)
            {
                BeforeApplicationLogin(this, args);
                if (args.Exception != null)
                {
                    // A handler cancels the login by setting args.Exception, which is rethrown
                    // here before any connection is made.
                    throw args.Exception;
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="BeforeApplicationDownload"/> event.
        /// </summary>
        /// <param name="usCmd">Kind of download command that will be processed.</param>
        private void OnBeforeDownload(ushort usCmd)
        {
            // Stop ReadStatus Timer
            _readStatusTimer.Stop();

            if (BeforeApplicationDownload != null)
            {
                OnlineCancelDownloadEventArgs args = new OnlineCancelDownloadEventArgs(this.ApplicationGuid, GetKindofDownloadCommand(usCmd));
                BeforeApplicationDownload(this, args);
                if (args.Exception != null)
                {
                    throw args.Exception;
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="DuringApplicationDownload"/> event.
        /// </summary>
        /// <param name="usCmd">Kind of download command that will be processed.</param>
        private void OnDuringDownload(ushort usCmd)
        {
            if (DuringApplicationDownload != null)
            {
                OnlineDownloadEventArgs args = new OnlineDownloadEventArgs(this.ApplicationGuid, GetKindofDownloadCommand(usCmd));
                DuringApplicationDownload(this, args);
            }
        }

        /// <summary>
        /// Raises the <see cref="AfterApplicationDownload"/> event.
        /// </summary>
        /// <param name="usCmd">Kind of download command that was processed.</param>
        private void OnAfterDownload(ushort usCmd)
        {
            if (AfterApplicationDownload != null)
            {
                OnlineDownloadEventArgs args = new OnlineDownloadEventArgs(this.ApplicationGuid, GetKindofDownloadCommand(usCmd));
                AfterApplicationDownload(this, args);
            }

            // Restart ReadStatus Timer
            _readStatusTimer.Start();
        }

        /// <summary>
        /// Called after the device logged out.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void AfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            if (_onlineDevice != null && sender == _onlineDevice)
            {
                this.Logout(true);
            }
        }

        /// <summary>
        /// Login on the device asynchronously.
        /// </summary>
        /// <param name="callback">Callback function that is called when login is completed.</param>
        /// <param name="state">User defined state object.</param>
        /// <returns>Asynchronous result.</returns>
        public IAsyncResult BeginLogin(AsyncCallback callback, object state)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Finish asynchronous login.
        /// </summary>
        /// <param name="asyncResult">Asynchronous result.</param>
        public void EndLogin(IAsyncResult asyncResult)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Logoff from the device asynchronously.
        /// </summary>
        /// <param name="callback">Callback function that is called when logoff is completed.</param>
        /// <param name="state">User defined state object.</param>
        /// <returns>Asynchronous result.</returns>
        public IAsyncResult BeginLogout(AsyncCallback callback, object state)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Finish asynchronous logoff.
        /// </summary>
        /// <param name="asyncResult">Asynchronous result.</param>
        public void EndLogout(IAsyncResult asyncResult)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>) Stream a download command to the binary writer.
        /// </summary>
        /// <param name="writer">Target stream.</param>
        public void StreamDownloadCommand(BinaryWriter writer)
        {
            if (_bDisposed == true)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Downloads the application to the device asynchronously.
        /// </summary>
        /// <param name="callback">Callback function that is called when download is completed.</param>
        /// <param name="state">User defined state object.</param>
        /// <param name="bOnlineChange">True if download is only an online change.</param>
        /// <returns>Asynchronous result.</returns>
        public IAsyncResult BeginDownload(AsyncCallback callback, object state, bool bOnlineChange)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Finish asynchronous download.
        /// </summary>
        /// <param name="asyncResult">Asynchronous result.</param>
        public void EndDownload(IAsyncResult asyncResult)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>) Forces a list of variables.
        /// </summary>
        /// <param name="variables">List of variables to be forced.</param>
        public void ForceVariables(IOnlineVarRef[] variables)
        {
            throw new Exception("ForceVariables not supported");
        }

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>, <see cref="IOnlineApplication"/>) Releases all forced values.
        /// </summary>
        /// <returns>True on success, False on error.</returns>
        public bool ReleaseForceValues()
        {
            // Disregard as we do not support forcing
            return true;
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication3"/>, <see cref="IOnlineApplication"/>) Processes a single cycle of the running application.
        /// </summary>
        public void SingleCycle()
        {
            if (_bDisposed == true)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            if (!_bLoggedIn)
            {
                throw new ApplicationNotLoggedInException("Not logged in");
            }

            throw new Exception("SingleCycle not supported");
        }

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>) Sets a permanent breakpoint on a given code location.
        /// </summary>
        /// <param name="compiledPou">POU containing the byte code.</param>
        /// <param name="breakpoint">Breakpoint position.</param>
        /// <param name="stInstancePath">Instance path (non-supported parameter).</param>
        /// <param name="tasks">Task names where this breakpoint is valid.</param>
        /// <param name="hitCountCondition">Hit count condition.</param>
        /// <param name="nHitCount">Hit count value (non-supported parameter).</param>
        public void SetPermanentBreakpoint(ICompiledPOU compiledPou, IBreakpoint breakpoint, string stInstancePath, string[] tasks, HitCountCondition hitCountCondition, int nHitCount)
        {
            if (_bDisposed == true)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            throw new Exception("SetPermanentBreakpoint not supported");

        }

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>) Clears a permanent breakpoint on a given code location.
        /// </summary>
        /// <param name="compiledPou">POU containing the byte code.</param>
        /// <param name="breakpoint">Breakpoint position to clear.</param>
        public void ClearPermanentBreakpoint(ICompiledPOU compiledPou, IBreakpoint breakpoint)
        {
            if (_bDisposed == true)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            if (!_bLoggedIn)
            {
                throw new ApplicationNotLoggedInException("Not logged in");
            }

            throw new Exception("ClearPermanentBreakpoint not supported");
        }

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>) Sets a temporary breakpoint on a given code location.
        /// </summary>
        /// <param name="compiledPou">POU containing the byte code.</param>
        /// <param name="breakpoint">Breakpoint position.</param>
        /// <param name="stInstancePath">Instance path (non-supported parameter).</param>
        /// <param name="tasks">Task names where this breakpoint is valid.</param>
        public void SetTemporaryBreakpoint(ICompiledPOU compiledPou, IBreakpoint breakpoint, string stInstancePath, string[] tasks)
        {
            throw new InvalidOperationException("No stepping possible");
        }

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>) Set the next execution point at a given code location.
        /// </summary>
        /// <param name="breakpoint">Location describing the next statement.</param>
        /// <param name="compiledPou">POU containing the byte code.</param>
        public void SetNextStatement(IBreakpoint breakpoint, ICompiledPOU compiledPou)
        {
            if (_bDisposed == true)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            if (!_bLoggedIn)
            {
                throw new ApplicationNotLoggedInException("Not logged in");
            }

            // It's not really possible to jump to a certain offset when not stepping.
            throw new InvalidOperationException("No stepping possible");
        }

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>) Occurs before the application will be downloaded to device.
        /// </summary>
        public event BeforeApplicationDownloadEventHandler BeforeApplicationDownload;

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>) Occurs during download of the application to device.
        /// </summary>
        public event DuringApplicationDownloadEventHandler DuringApplicationDownload;

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>) Occurs after the application was successfully downloaded to device.
        /// </summary>
        public event AfterApplicationDownloadEventHandler AfterApplicationDownload;

        /// <summary>
        /// (Interface <see cref="IOnlineApplication"/>) Create boot project on device.
        /// </summary>
        public void CreateBootProject()
        {
            if (_bDisposed == true)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication7"/>, <see cref="IOnlineApplication"/>) Reload previous downloaded information from device.
        /// </summary>
        /// <param name="uiCRC">6-Byte persistent checksum for the persistent data to create a boot project.</param>
        /// <param name="uiLength">6-Byte length of the persistent data to create a boot project.</param>
        public void GetPersistentInfo(out uint uiCRC, out uint uiLength)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication12"/>, <see cref="IOnlineApplication"/>) Reinitializes the application on the device with the given name.
        /// </summary>
        /// <param name="stParentAppName">Name of the parent application.</param>
        /// <param name="bForceCreate">If true the application will be created even if it already exists.</param>
        public void ReinitAppOnDevice(string stParentAppName, bool bForceCreate)
        {
            // The DupOnlineApplication class doesn't support independent creation
        }

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>) Returns a list of variables currently forced in the device.
        /// </summary>
        /// <returns>Array of variable references.</returns>
        public IOnlineVarRef[] GetForcedVarRefs()
        {
            return new IOnlineVarRef[0];
        }


        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>) Occurs before variables are forced.
        /// </summary>
        public event OnForcingVariablesEventHandler OnForcingVariables;

        /// <summary>
        /// (Interface <see cref="ICustomOnlineApplication"/>, <see cref="IOnlineApplication3"/>, <see cref="IOnlineApplication"/>) Occurs before variables are written.
        /// </summary>
        public event OnWritingVariablesEventHandler OnWritingVariables;


        /// <summary>
        /// (Interface <see cref="IOnlineApplication8"/>, <see cref="IOnlineApplication7"/>, <see cref="IOnlineApplication"/>) Download a system application library.
        /// </summary>
        /// <param name="stLibraryId">Library identifier of the library to download.</param>
        public void DownloadSystemApplication(string stLibraryId)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication11"/>, <see cref="IOnlineApplication"/>) Checks the files on the device for consistency.
        /// </summary>
        /// <param name="bBootProjectUpToDate">True if bootproject is up to date.</param>
        /// <param name="bArchiveUpToDate">True if Archive is up to date.</param>
        public void CheckFileConsistency(out bool bBootProjectUpToDate, out bool bArchiveUpToDate)
        {
            bBootProjectUpToDate = false;
            bArchiveUpToDate = false;
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication13"/>, <see cref="IOnlineApplication12"/>, <see cref="IOnlineApplication11"/>, <see cref="IOnlineApplication10"/>, <see cref="IOnlineApplication9"/>, <see cref="IOnlineApplication8"/>, <see cref="IOnlineApplication7"/>, <see cref="IOnlineApplication"/>) Occurs before making an offline boot application.
        /// </summary>
        public event BeforeOfflineBootApplicationEventHandler BeforeOfflineBootapplication;

        /// <summary>
        /// (Interface <see cref="IOnlineApplication13"/>, <see cref="IOnlineApplication12"/>, <see cref="IOnlineApplication11"/>, <see cref="IOnlineApplication10"/>, <see cref="IOnlineApplication9"/>, <see cref="IOnlineApplication8"/>, <see cref="IOnlineApplication7"/>, <see cref="IOnlineApplication"/>) Occurs after making an offline boot application.
        /// </summary>
        public event AfterOfflineBootApplicationEventHandler AfterOfflineBootapplication;

        /// <summary>
        /// (Interface <see cref="IOnlineApplication3"/>, <see cref="IOnlineApplication"/>) Occurs after an application have been resetted on the device.
        /// </summary>
        public event AfterApplicationResetEventHandler AfterApplicationReset;

        /// <summary>
        /// (Interface <see cref="IOnlineApplication10"/>, <see cref="IOnlineApplication9"/>, <see cref="IOnlineApplication8"/>, <see cref="IOnlineApplication7"/>, <see cref="IOnlineApplication6"/>, <see cref="IOnlineApplication5"/>, <see cref="IOnlineApplication3"/>, <see cref="IOnlineApplication"/>) Returns a OnlineApplicationInfo object which contains specific device application information
        /// </summary>
        /// <returns>Application information of the device or null if it could not be read.</returns>
        public IOnlineApplicationInfo ReadApplicationInfo()
        {
            if (_bDisposed == true)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            IOnlineApplicationInfo devAppInfo = null;
            if (_onlineDevice == null)
            {
                return null;
            }

            if (!_onlineDevice.GetOnlineService().GetApplicationInformation(out devAppInfo))
            {
                return null;
            }

            return devAppInfo;
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication13"/>, <see cref="IOnlineApplication12"/>, <see cref="IOnlineApplication11"/>, <see cref="IOnlineApplication10"/>, <see cref="IOnlineApplication9"/>, <see cref="IOnlineApplication8"/>, <see cref="IOnlineApplication7"/>, <see cref="IOnlineApplication"/>) Stream a download command with an HEX file to the binary writer.
        /// </summary>
        /// <param name="writer">Target stream.</param>
        public void StreamDownloadCommandForHexFile(BinaryWriter writer)
        {
            if (_bDisposed == true)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication13"/>, <see cref="IOnlineApplication12"/>, <see cref="IOnlineApplication11"/>, <see cref="IOnlineApplication10"/>, <see cref="IOnlineApplication9"/>) Downloads the application to the device (without compiling the source code first).
        /// </summary>
        /// <param name="bOnlineChange">True if download is only an online change.</param>
        public void DownloadNoGenerateCode(bool bOnlineChange)
        {
            Download(bOnlineChange, false);
        }

        /// <summary>
        /// Is an interval timer used by live watch and also a failsafe
        /// to check if the online communications to the drive is lost
        /// </summary>
        /// <param name="sender">Object that the event is happening to</param>
        /// <param name="e">Event arguments</param>
        private void OnTimerElapsed(object sender, EventArgs e)
        {
            // The timer is shared, so every instance gets every tick; these flags stop a tick from
            // re-entering while a previous one is still running (for example with a prompt open)
            // or while a download holds the connection.
            if (_bInTimerElapsed || _bDownloading)
            {
                return;
            }

            try
            {
                this._bInTimerElapsed = true;

                if (IsLoggedIn)
                {
                    // Loss of communication is assumed only when the status request could not be
                    // sent while the service still reports being connected to the address in use;
                    // a request skipped because one is already outstanding also returns false
                    // here.
                    if (!ReadStatus() && _onlineDevice != null && _onlineDevice.GetOnlineService().IsConnectedToAddress(_onlineDevice.GetDeviceAddressInUse()))
                    {
                        _deviceConnected = false;

                        // This prompt runs inside a timer tick; _bInTimerElapsed stays true while
                        // it is open, so further ticks return at once instead of stacking more
                        // prompts.
                        if (SystemInstances.MessageService.Prompt(Resources.DriveCommunicationsLostMessagePrompt, PromptChoice.YesNo, PromptResult.Yes, "DriveCommunicationsLostMessagePrompt") == PromptResult.No)
                        {
                            this.Logout(true);
                            return;
                        }
                        else if (!((CTOnlineDevice)_onlineDevice).Reconnect())
                        {
                            MessageHelper.AddGatewayMessage(Resources.Gateway_Reconnection_Failed);
                            Logout(true);
                            return;
                        }
                    }
                    else
                    {
                        _deviceConnected = true;
                    }
                }

                // Read monitoring values
                ReadMonitoringValues();
            }
            catch (Exception)
            {
            }
            finally
            {
                this._bInTimerElapsed = false;
            }
        }


        /// <summary>
        /// Logoff from the device.
        /// </summary>
        /// <param name="bForced">True if logoff is forced and has not to be confirmed by application via 'BeforeApplicationLogout' event.</param>
        private void Logout(bool bForced)
        {
            // A forced logout (device logout, lost communication, origin reset) skips the
            // cancellable BeforeApplicationLogout event.
            if (!bForced)
            {
                if (BeforeApplicationLogout != null)
                {
                    OnlineCancelEventArgs args = new OnlineCancelEventArgs(ApplicationGuid);
                    BeforeApplicationLogout(this, args);
                    if (args.Exception != null)
                    {
                        throw args.Exception;
                    }
                }
            }

            // State is reset in a finally block so that a failing device logout still leaves this
            // object logged out and detached, and AfterApplicationLogout is always raised.
            try
            {
                // The flag is cleared first so a timer tick running during logout does not start
                // new requests.
                _bLoggedIn = false;

                if (_onlineDevice != null)
                {
                    _onlineDevice.AfterDeviceLogout -= this.AfterDeviceLogout;
                    _onlineDevice.GetOnlineService().Logout();

                    _onlineDevice.SharedDisconnect(this);
                }

                ApplicationState = ApplicationState.Unknown;
            }
            finally
            {
                _onlineDevice = null;

                // Outstanding requests are abandoned; their replies are ignored because
                // _onlineDevice is null, so the flags are cleared here or polling would never
                // resume after the next login.
                _bReadStatusInProgress = false;
                _bReadMonitoringValuesInProgress = false;

                _deviceConnected = false;

                if (AfterApplicationLogout != null)
                {
                    AfterApplicationLogout(this, new OnlineEventArgs(ApplicationGuid));
                }
            }
        }

        /// <summary>
        /// Download au application to the device.
        /// </summary>
        /// <param name="bOnlineChange">True if download is only an online change.</param>
        /// <param name="bGenerateCode">True to generate code.</param>
        private void Download(bool bOnlineChange, bool bGenerateCode)
        {
            TimeSpan duration;
            DateTime start = DateTime.Now;

            // Check if we are connected
            if (_onlineDevice == null)
            {
                throw new GWNotConnectedException("No connection to device for download");
            }

            // Compile code
            String fileName = null;

            // When no code generator is registered, fileName stays null; File.Exists(null) is
            // false, so the download fails with the check-output error.
            if (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable<IDupExeCodeGenerator>())
            {
                IDupExeCodeGenerator cg = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDupExeCodeGenerator>();
                IDeviceObject theDevice = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, GetOnlApplObjectFromGuid(this.ApplicationGuid).DeviceGuid).Object as IDeviceObject;
                IApplicationObject theApp = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, ApplicationGuid).Object as IApplicationObject;
                if (theDevice == null || theApp == null)
                {
                    throw new Exception("Couldn't find application or device object");
                }
                fileName = cg.CreateBootApplication(theDevice, theApp);
            }

            // The download events use command 5, which GetKindofDownloadCommand maps to None.
            // OnBeforeDownload stops the shared timer, and every exit below starts it again.
            OnBeforeDownload(5);
            Stream input = null;
            if (!File.Exists(fileName))
            {
                _readStatusTimer.Start();
                throw new OnlineManagerException(Resources.DupOnlineApplication_DownloadError_CheckOutput);
            }

            // When the device is marked disconnected nothing is sent; only a warning is logged.
            if (_deviceConnected)
            {
                // Check if User Program is Password Protected
                if (_onlineDevice.GetOnlineService().UserProgramIsProtected())
                {
                    if (SystemInstances.MessageService.Prompt(Resources.DupOnlineApplication_ProtectedDownload, PromptChoice.YesNo, PromptResult.Yes, "DupOnlineApplication_ProtectedDownload") == PromptResult.No)
                    {
                        _readStatusTimer.Start();
                        throw new OnlineManagerException(Resources.DupOnlineApplication_DownloadCanceled);
                    }
                }

                // _bDownloading makes timer ticks skip polling so no status or monitoring traffic
                // interleaves with the transfer; finally clears it even when the download throws.
                try
                {
                    input = new FileStream(fileName, FileMode.Open);

                    OnDuringDownload(5);

                    _bDownloading = true;
                    if (!_onlineDevice.GetOnlineService().Download(input))
                    {
                        throw new Exception(Resources.DupOnlineApplication_DownloadError_CheckOutput);
                    }
                }
                finally
                {
                    if (input != null)
                    {
                        input.Close();
                    }

                    _bDownloading = false;
                    _readStatusTimer.Start();
                }

                // The download context is updated only for application objects that support
                // IOnlineApplicationObject5.
                if (GetOnlApplObjectFromGuid(this._onlapplobjectguid) is IOnlineApplicationObject5)
                {
                    SystemInstances.LanguageModelMgr.UpdateDownloadContext(_onlapplobjectguid);
                }

                OnAfterDownload(5);
                duration = DateTime.Now.Subtract(start);

                // Only the seconds and millisecond parts of the duration are shown, so a transfer
                // over one minute loses its minutes.
                MessageHelper.LogBuildMessage(string.Format(Strings.DownloadTimeFormat, duration.Seconds, duration.Milliseconds), Severity.Information, false);
                return;
            }

            _bDownloading = false;
            _readStatusTimer.Start();
            MessageHelper.LogBuildMessage(Resources.DupOnlineApplication_DeviceDisconnected, Severity.Warning, true);
        }

        /// <summary>
        /// Reads the RunState
        /// </summary>
        /// <returns>Boolean indicating success</returns>
        private bool ReadStatus()
        {
            // You are already logged in and there isn't another request outstanding
            if (!IsLoggedIn || _bReadStatusInProgress)
            {
                return false;
            }

            bool result = false;

            try
            {
                // The lock pairs with ReadStatusDone, which clears the same flag when the reply
                // arrives, possibly on another thread.
                lock (this)
                {
                    _bReadStatusInProgress = true;
                    result = _onlineDevice.GetOnlineService().ReadStatus();
                    if (!result)
                    {
                        // Only means that request could not be sent.
                        _bReadStatusInProgress = false;
                    }
                }
            }
            catch (Exception)
            {
                // This is a background process and it's unimportant
                // whether the status cannot be retrieved - the
                // important thing is to not crash the whole system.
                _bReadStatusInProgress = false;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Event called after StateChange response has been received or ReadStatus failed.
        /// </summary>
        /// <param name="appState">Actual application state.</param>
        /// <param name="opState">Operating state.</param>
        /// <param name="usArea">Position area.</param>
        /// <param name="iOffset">Position offset.</param>
        private void ReadStatusDone(ApplicationState appState, OperatingState opState, ushort usArea, int iOffset)
        {
            // The in-progress flag is cleared before anything else so a failed or late reply can
            // never leave status polling blocked.
            lock (this)
            {
                _bReadStatusInProgress = false;
            }

            // A reply that arrives after logout has cleared the device is ignored.
            if (_onlineDevice == null)
            {
                return;
            }

            ApplicationState prevAppState = _appState;
            OperatingState prevOpState = _opState;
            IDataLocation prevCurrentPosition = _dlCurrentPosition;

            try
            {
                _appState = appState;
                _opState = opState;
                _dlCurrentPosition = new DataLocation(usArea, iOffset);
            }
            catch (Exception)
            {
            }
            finally
            {
                // _justLoggedIn makes the first reply after a login raise every change event
                // whether or not the value changed, and is then cleared.
                if (prevAppState != this._appState || _justLoggedIn)
                {
                    OnApplicationStateChanged(new OnlineEventArgs(this.ApplicationGuid));
                }

                if (prevOpState != _opState || _justLoggedIn)
                {
                    OnOperatingStateChanged(new OnlineEventArgs(this.ApplicationGuid));
                }

                if (!DataLocationEquals(prevCurrentPosition, _dlCurrentPosition) || _justLoggedIn)
                {
                    OnCurrentPositionChanged(new OnlineEventArgs(this.ApplicationGuid));
                }

                _justLoggedIn = false;
            }
        }

        /// <summary>
        /// Raises the <see cref="ApplicationStateChanged"/> event.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        private void OnApplicationStateChanged(OnlineEventArgs args)
        {
            if (ApplicationStateChanged != null)
            {
                ApplicationStateChanged(this, args);
            }
        }

        /// <summary>
        /// Raises the <see cref="OperatingStateChanged"/> event.
        /// </summary>
        /// <param name="args">Event arguments. </param>
        private void OnOperatingStateChanged(OnlineEventArgs args)
        {
            if (OperatingStateChanged != null)
            {
                OperatingStateChanged(this, args);
            }
        }

        /// <summary>
        /// Raises the <see cref="CurrentPositionChanged"/> event.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        private void OnCurrentPositionChanged(OnlineEventArgs args)
        {
            if (CurrentPositionChanged != null)
            {
                CurrentPositionChanged(this, args);
            }
        }

        /// <summary>
        /// Starts evaluating the monitoring values asynchronously
        /// </summary>
        private void ReadMonitoringValues()
        {
            // Already running
            lock (this)
            {
                // Only one monitoring request may be outstanding; OnReadMonitoringValuesDone
                // clears this flag.
                if (_bReadMonitoringValuesInProgress)
                {
                    return;
                }
            }

            // If to soon send new request
            if (DateTime.Now - _monitoringTimeStamp < new TimeSpan(0, 0, 0, 0, 150))
            {
                return;
            }

            this.UpdateWatchList();

            // Not logged in: mark the expressions and return
            if (!IsLoggedIn)
            {
                // Without a login every watched expression that is not suspended is shown as
                // Pending instead of keeping a stale value.
                foreach (IMonitoringExpression item in _monitoringHelper.WatchList.GetExpressions())
                {
                    if (!item.MonitoringSuspended)
                    {
                        item.State = VarRefState.Pending;
                    }
                }

                return;
            }

            IMonitoringExpression[] varList = _monitoringHelper.WatchList.GetExpressions();
            DupMonitoringExpressionsList monExList = new DupMonitoringExpressionsList();

            // The loop index becomes the request id; the reply handler uses it to index the watch
            // list read again at reply time, so it relies on the list order staying the same in
            // between. A ushort index limits this to 65535 expressions.
            for (ushort i = 0; i < varList.Length; i++)
            {
                IMonitoringExpression monEx = varList[i];

                // Constants need not be read, their values are provided by the VarRef
                if (!monEx.MonitoringSuspended && monEx.VarRef.ConstantValue == null)
                {
                    IAddressInfo addressInfo = monEx.VarRef.AddressInfo;
                    if (addressInfo is IAbsoluteAddressInfo absAddrInfo)
                    {
                        // A bit offset of 255 marks a whole-value access; for other bit offsets the
                        // byte holding the bit is read and the reply handler extracts the bit.
                        if (absAddrInfo.BitOffset == 255)
                        {
                            monExList.Add(new DupMonitoringExpression(i, absAddrInfo.Offset, 0, HeapReadModes.NoDereferencing, absAddrInfo.Size));
                        }
                        else
                        {
                            monExList.Add(new DupMonitoringExpression(i, absAddrInfo.Offset, 0, HeapReadModes.NoDereferencing, 1));
                        }
                    }
                    else if (addressInfo is IBitAddressInfo)
                    {
                        IBitAddressInfo bitAddressInfo = (IBitAddressInfo)addressInfo;
                        IAbsoluteAddressInfo absAddressInfo = (IAbsoluteAddressInfo)bitAddressInfo.Base;
                        monExList.Add(new BitMonitoringExpression(i, absAddressInfo.Offset, 0, HeapReadModes.NoDereferencing, absAddressInfo.Size, bitAddressInfo.BitOffset));
                    }
                    else if (addressInfo is IDeRefAccessInfo)
                    {
                        IDeRefAccessInfo2 derefAccessInfo = (IDeRefAccessInfo2)addressInfo;
                        IAbsoluteAddressInfo baseAddressInfo = (IAbsoluteAddressInfo)derefAccessInfo.Base;
                        monExList.Add(new DupMonitoringExpression(i, baseAddressInfo.Offset, derefAccessInfo.Offset, HeapReadModes.Dereferencing, derefAccessInfo.Size));
                    }
                    else if (addressInfo is IArrayAccessAddressInfo)
                    {
                        // Array element access cannot be read over this protocol; the state stays
                        // Unsupported and the stale-value check in the reply handler leaves it
                        // alone.
                        monEx.State = VarRefState.Unsupported;
                    }
                    else if (addressInfo is IFunctionAddressInfo)
                    {
                        IFunctionAddressInfo funcAddrInfo = (IFunctionAddressInfo)addressInfo;
                        ICompoAccessExpression ca = monEx.VarRef.WatchExpression as ICompoAccessExpression;
                        if (ca != null)
                        {
                            // For ASCII Function blocks this will get the parameter
                            if (ReadFunctionParameters(funcAddrInfo, out int slot, out int menu, out int param, monEx.VarRef))
                            {
                                monExList.Add(new DupParameterValueMonitoringExpression(i, funcAddrInfo.ResultSize, funcAddrInfo.ResultCompiledType.ToString(), slot, menu, param, ca.Right.ToString().Contains("_Raw")));
                            }
                            else
                            {
                                monEx.State = VarRefState.Invalid;
                            }
                        }
                        else
                        {
                            // For SymbolicExpressions this will get the parameter
                            IVariableExpression variableExpression = monEx.VarRef.WatchExpression as IVariableExpression;
                            if (variableExpression != null)
                            {
                                if (ReadFunctionParameters(funcAddrInfo, out int slot, out int menu, out int param, monEx.VarRef))
                                {
                                    monExList.Add(new DupParameterValueMonitoringExpression(i, funcAddrInfo.ResultSize, funcAddrInfo.ResultCompiledType.ToString(), slot, menu, param, variableExpression.Name.Contains("_Raw")));
                                }
                                else
                                {
                                    monEx.State = VarRefState.Invalid;
                                }
                            }
                        }
                    }
                }
            }

            try
            {
                if (monExList.Count > 0)
                {
                    // The flag is set before the request is sent, and the reply handler is
                    // attached per request and detached again when the reply arrives.
                    _bReadMonitoringValuesInProgress = true;
                    _onlineDevice.GetOnlineService().ReadMonitoringValuesDone += this.OnReadMonitoringValuesDone;
                    _onlineDevice.GetOnlineService().ReadMonitoringValues(monExList);
                }
            }
            catch (Exception)
            {
                _bReadMonitoringValuesInProgress = false;
            }
        }

        /// <summary>
        /// Event called after ReadMonitoringValues response has been received or ReadMonitoringValues failed.
        /// </summary>
        /// <param name="monExList">Monitored expressions read.</param>
        private void OnReadMonitoringValuesDone(DupMonitoringExpressionsList monExList)
        {
            lock (this)
            {
                _bReadMonitoringValuesInProgress = false;
            }

            if (_onlineDevice == null)
            {
                return;
            }

            _onlineDevice.GetOnlineService().ReadMonitoringValuesDone -= this.OnReadMonitoringValuesDone;

            IMonitoringExpression[] varList = _monitoringHelper.WatchList.GetExpressions();
            bool[] monExFetched = new bool[varList.Length];
            for (int i = 0; i < monExFetched.Length; i++)
            {
                monExFetched[i] = false;
            }

            foreach (IDupMonitoringExpression monEx in monExList)
            {
                int iVarNr = monEx.Id;

                // An id outside the current watch list ends processing of the whole reply, not
                // just this entry.
                if (iVarNr >= varList.Length)
                {
                    break;
                }

                if (iVarNr < 0)
                {
                    break;
                }

                IMonitoringExpression var = varList[iVarNr];
                if (var == null || var.VarRef.AddressInfo == null)
                {
                    // An entry with no address info ends the handler early, which also skips the
                    // stale-value check below.
                    return;
                }

                IAddressInfo addressInfo = var.VarRef.AddressInfo;
                int iVarSize = addressInfo.Size;
                byte[] byVarData;

                if (addressInfo is IAbsoluteAddressInfo absAddrInfo && absAddrInfo.BitOffset != 255)
                {
                    iVarSize = 1;
                    byVarData = monEx.Value;
                    IAbsoluteAddressInfo absoluteAddressInfo = (IAbsoluteAddressInfo)addressInfo;
                    // For a bit inside an absolute address the byte is shifted by the bit offset
                    // and masked, and the size is forced to 1. Example: byte 0b0000_1000 with
                    // offset 3 gives 1.
                    byVarData[0] = (byte)((byVarData[0] >> absoluteAddressInfo.BitOffset) & 0x01);
                }
                else
                {
                    byVarData = monEx.Value;
                    if (addressInfo is IBitAddressInfo) // Dfunction monitoring
                    {
                        IBitAddressInfo bitAddressInfo = (IBitAddressInfo)addressInfo;
                        // The bit offset counts across the whole value: byte index = offset / 8,
                        // bit = offset % 8. Example: offset 11 reads bit 3 of byte 1, and the
                        // result is written to byte 0.
                        int bitOffset = bitAddressInfo.BitOffset / 8;
                        try
                        {
                            byVarData[0] = (byte)((byVarData[bitOffset] >> (bitAddressInfo.BitOffset % 8)) & 0x01);
                        }
                        catch (Exception)
                        {
                            var.State = VarRefState.Invalid;
                        }
                    }
                }

                if (monEx.ErrorCode != MonitoringErrorCode.NoError)
                {
                    monExFetched[iVarNr] = true;
                    var.State = VarRefState.Invalid;
                }
                else
                {
                    // A reply whose length differs from the expected size marks the value Invalid
                    // but does not set it fetched, so it also goes through the stale-value check
                    // below.
                    if (byVarData.Length != iVarSize)
                    {
                        var.State = VarRefState.Invalid;
                    }
                    else
                    {
                        // The value is copied before it is stored so later changes to the reply
                        // buffer cannot change the displayed value.
                        byte[] rawValue = new byte[byVarData.Length];
                        byVarData.CopyTo(rawValue, 0);
                        var.RawValue = rawValue;
                        monExFetched[iVarNr] = true;
                    }
                }
            }

            DateTime actualTime = DateTime.Now;

            try
            {
                for (int i = 0; i < monExFetched.Length; i++)
                {
                    if (!monExFetched[i] &&
                        varList[i].VarRef.ConstantValue == null &&
                        !varList[i].MonitoringSuspended)
                    {
                        if (varList[i].State == VarRefState.Pending || varList[i].State == VarRefState.UpToDate)
                        {
                            // A watched value that was Pending or UpToDate but got no fresh
                            // reading is kept for up to 15000000 ticks (1.5 s, i.e. two or three
                            // 600 ms timer ticks) and only then marked Invalid, so a single missed
                            // poll does not make the watch view flicker.
                            if (actualTime - varList[i].Timestamp >= new TimeSpan(15000000))
                            {
                                varList[i].State = VarRefState.Invalid;
                            }
                        }
                        else if (varList[i].State != VarRefState.Unsupported)
                        {
                            varList[i].State = VarRefState.Invalid;
                        }
                    }
                }
            }
            catch (Exception)
            {
                _monitoringTimeStamp = DateTime.Now;
            }
        }

        /// <summary>
        /// Updates the watch list
        /// </summary>
        private void UpdateWatchList()
        {
            _monitoringHelper.UpdateWatchList();
        }

        /// <summary>
        /// Reads the function parameters from a FunctionAddressInfo
        /// </summary>
        /// <param name="funcAddrInfo">Function Address Info containing variables</param>
        /// <param name="slot">Resultant Slot</param>
        /// <param name="menu">Resultant Menu</param>
        /// <param name="param">Resultant Parameter</param>
        /// <param name="varref">Variable Reference</param>
        /// <returns>Bool indicating success</returns>
        private bool ReadFunctionParameters(IFunctionAddressInfo funcAddrInfo, out int slot, out int menu, out int param, IVarRef varref = null)
        {
            slot = -1;
            menu = -1;
            param = -1;

            try
            {
                if (varref != null)
                {
                    // Inputs 0, 1 and 2 are slot, menu and parameter. Constant inputs are read
                    // directly; inputs from variables are read from the device heap, and only slot
                    // and menu are taken that way.
                    for (int i = 0; i < funcAddrInfo.InputParameterCount; i++)
                    {
                        // If it's automatically added by displaying a component in the watch
                        if (funcAddrInfo.InputParameterAddressInfos[i] is ISignedConstantAddressInfo)
                        {
                            if (i == 0)
                            {
                                slot = Convert.ToInt32(((ISignedConstantAddressInfo)funcAddrInfo.InputParameterAddressInfos[i]).Value);
                            }

                            if (i == 1)
                            {
                                menu = Convert.ToInt32(((ISignedConstantAddressInfo)funcAddrInfo.InputParameterAddressInfos[i]).Value);
                            }

                            if (i == 2)
                            {
                                param = Convert.ToInt32(((ISignedConstantAddressInfo)funcAddrInfo.InputParameterAddressInfos[i]).Value);
                            }
                        }

                        // If it's from a FB variable
                        else if (funcAddrInfo.InputParameterAddressInfos[i] is IAbsoluteAddressInfo)
                        {
                            IAbsoluteAddressInfo inputAddressInfo = funcAddrInfo.InputParameterAddressInfos[i] as IAbsoluteAddressInfo;
                            DupMonitoringExpression monEx = new DupMonitoringExpression(i, inputAddressInfo.Offset, 0, HeapReadModes.NoDereferencing, inputAddressInfo.Size);
                            int value;

                            byte[] content = DupMessaging.CreateReadProgramHeapRequest((byte)monEx.Length, (ushort)monEx.HeapOffset, (ushort)monEx.DereferenceOffset, monEx.ReadMode, TargetByteOrder.BigEndian);

                            TunnelFrameRequest request = new TunnelFrameRequest()
                            {
                                Bytes = content,
                                CheckOutput = true
                            };

                            TunnelFrameResponse response = GetParameterValueManager().SendTunnelFrame(request);

                            // A null response leaves the slot or menu at -1, yet the method still
                            // returns true.
                            if (response != null)
                            {
                                byte[] responseBytes = response.Bytes;

                                if (responseBytes.Length != 0)
                                {
                                    ReadProgramHeapResponse r = ReadProgramHeapResponse.Parse(responseBytes);

                                    if (r.Result != DupResponseResult.OK)
                                    {
                                        return false;
                                    }

                                    // The device sends data big-endian; reversing the bytes lets
                                    // BitConverter read it on a little-endian host. Example: 00 00
                                    // 01 02 becomes 258.
                                    value = BitConverter.ToInt32(ByteHelper.ReverseByteArray(r.Data), 0);
                                }
                                else
                                {
                                    return false;
                                }

                                if (i == 0)
                                {
                                    slot = value;
                                }

                                if (i == 1)
                                {
                                    menu = value;
                                }
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns an IOnlineApplicationObject with the given Guid
        /// </summary>
        /// <param name="guidOnlApplObj">Guid that refers to an IOnlineApplicationObject</param>
        /// <returns>Returns an IOnlineApplicationObject</returns>
        private static IOnlineApplicationObject GetOnlApplObjectFromGuid(Guid guidOnlApplObj)
        {
            IMetaObject onlApplObj;
            try
            {
                // Returns null when no primary project is open, the lookup throws, or the object
                // is not an online application object.
                if (SystemInstances.Engine.Projects.PrimaryProject != null)
                {
                    onlApplObj = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, guidOnlApplObj);
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }

            if (onlApplObj == null)
            {
                return null;
            }

            IOnlineApplicationObject oai = onlApplObj.Object as IOnlineApplicationObject;
            if (oai == null)
            {
                return null;
            }

            return oai;
        }

        /// <summary>
        /// Turn the download command into a programmatically usable type of download
        /// </summary>
        /// <param name="usCmd">Command in DUP protocol</param>
        /// <returns>KindOfDownloadCommands</returns>
        private static KindOfDownloadCommand GetKindofDownloadCommand(ushort usCmd)
        {
            // 35 maps to Boot and 6 to Code; anything else, including the 5 used by Download, maps
            // to None.
            if (usCmd == 35)
            {
                return KindOfDownloadCommand.Boot;
            }
            else if (usCmd == 6)
            {
                return KindOfDownloadCommand.Code;
            }
            else
            {
                return KindOfDownloadCommand.None;
            }
        }

        /// <summary>
        /// Tests to see if a data location equals another
        /// </summary>
        /// <param name="loc1">Location 1</param>
        /// <param name="loc2">Location 2</param>
        /// <returns>Bool indicating wether it's the same</returns>
        private static bool DataLocationEquals(IDataLocation loc1, IDataLocation loc2)
        {
            // Two null locations count as equal, so losing a position only raises an event when
            // the other side is not null.
            if (loc1 == null && loc2 == null)
            {
                return true;
            }

            if (loc1 == null || loc2 == null)
            {
                return false;
            }

            return loc1.IsEqual(loc2);
        }

        /// <summary>
        /// Gets the parameter value manager of the online service.
        /// </summary>
        public IParameterValueManager GetParameterValueManager()
        {
            // Null before the first login and after logout.
            if (_onlineDevice == null)
            {
                return null;
            }

            return _onlineDevice.GetOnlineService().GetParameterValueManager();
        }

        /// <summary>
        /// Returns the application content - not implemented
        /// </summary>
        /// <returns>IApplicationContent</returns>
        public IApplicationContent ReadApplicationContent()
        {
            return null;
        }

        /// <summary>
        /// Variable flow control is not supported; always false.
        /// </summary>
        public bool FlowControlEnabled
        {
            get
            {
                return false;
            }

            set
            {
            }
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication4"/>, <see cref="IOnlineApplication3"/>, <see cref="IOnlineApplication"/>).
        /// </summary>
        public void AddFlowExpression(IMonitoringExpression monexp)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// (Interface <see cref="IOnlineApplication4"/>, <see cref="IOnlineApplication3"/>, <see cref="IOnlineApplication"/>).
        /// </summary>
        public event AfterApplicationDownload2EventHandler AfterApplicationDownload2;

        /// <summary>
        /// (Interface <see cref="IOnlineApplication4"/>, <see cref="IOnlineApplication3"/>, <see cref="IOnlineApplication"/>).
        /// </summary>
        public void RemoveFlowExpression(IMonitoringExpression monexp)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Not supported for this protocol.
        /// </summary>
        /// <param name="monexp">The monitoring expression to resume.</param>
        public void ResumeFlowExpression(IMonitoringExpression monexp)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Not supported for this protocol.
        /// </summary>
        /// <param name="monexp">The monitoring expression to suspend.</param>
        public void SuspendFlowExpression(IMonitoringExpression monexp)
        {
            throw new NotImplementedException();
        }
    }
}
