// Stand-in for the host platform: the rest of the host's online device (IOnlineDevice23), which a
// plug-in's online device wraps. Its first connection is a login that handlers may cancel
// (BeforeDeviceLogin, then DuringDeviceLogin), its last disconnection a logout (BeforeDeviceLogout);
// connecting in the background completes at once. The device stand-in runs no applications, traces
// or shell and has no users: those services are not supported.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Host
{
    public partial class OnlineDevice : IOnlineDevice23
    {
        private static int _lastSessionId;

        public event BeforeDeviceLoginEventHandler BeforeDeviceLogin;

        public event BeforeDeviceLogoutEventHandler BeforeDeviceLogout;

        public event EventHandler<DuringDeviceLoginEventArgs> DuringDeviceLogin;

        public event EventHandler<OnlineCancelEventArgs2> BeforeWriteVariables;

        /// <summary>The session of the connection (0: not connected).</summary>
        public int SessionId { get; private set; }

        public Guid DeviceObjectGuid => DeviceGuid;

        public bool AreStatusAndMonitoringUpdatesSuspended { get; set; }

        public InitialDeviceUserCredentialsCallback InitialDeviceUserCredentialsCallback { get; set; }

        public ITargetDescription TargetDescription { get; private set; }

        public void SetTargetDescription(ITargetDescription targetDescription) => TargetDescription = targetDescription;

        public DeviceOperatingMode OperatingMode => DeviceOperatingMode.Normal;

        public IOnlineVarRef[] PreparedVarRefs => new IOnlineVarRef[0];

        public string LoggedOnUsername => string.Empty;

        public string LoggedOnPassword => string.Empty;

        /// <summary>The gateway of the device object's communication settings (Guid.Empty: none).</summary>
        public Guid GetGatewayInUse()
        {
            var project = _3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject;
            return project != null && _3S.ElreVia.Core.SystemInstances.ObjectMgr.ExistsObject(project.Handle, DeviceGuid)
                ? (_3S.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, DeviceGuid).Object as _3S.ElreVia.DeviceObject.IDeviceObject)?.CommunicationSettings?.Gateway ?? Guid.Empty
                : Guid.Empty;
        }

        public void ForceDisconnect() => Disconnect();

        /// <summary>Before the first connection: handlers may cancel the login (their reason is thrown).</summary>
        private void LoggingIn()
        {
            var e = new OnlineCancelEventArgs(DeviceGuid);
            BeforeDeviceLogin?.Invoke(this, e);
            if (e.CancelReason != null)
                throw e.CancelReason;
            SessionId = ++_lastSessionId;
            DuringDeviceLogin?.Invoke(this, new DuringDeviceLoginEventArgs());
        }

        /// <summary>Before the last disconnection: handlers may cancel the logout (their reason is thrown).</summary>
        private void LoggingOut()
        {
            var e = new OnlineCancelEventArgs(DeviceGuid);
            BeforeDeviceLogout?.Invoke(this, e);
            if (e.CancelReason != null)
                throw e.CancelReason;
        }

        public IAsyncResult BeginConnect(AsyncCallback callback, object state) => BeginSharedConnect(this, callback, state);

        public void EndConnect(IAsyncResult asyncResult) => EndSharedConnect(asyncResult);

        public IAsyncResult BeginDisconnect(AsyncCallback callback, object state) => BeginSharedDisconnect(this, callback, state);

        public void EndDisconnect(IAsyncResult asyncResult) => EndSharedDisconnect(asyncResult);

        /// <summary>Connects at once; the error, if any, is thrown by EndSharedConnect.</summary>
        public IAsyncResult BeginSharedConnect(object owner, AsyncCallback callback, object state) => Background(() => SharedConnect(owner), callback, state);

        public void EndSharedConnect(IAsyncResult asyncResult) => End(asyncResult);

        public IAsyncResult BeginSharedDisconnect(object owner, AsyncCallback callback, object state) => Background(() => SharedDisconnect(owner), callback, state);

        public void EndSharedDisconnect(IAsyncResult asyncResult) => End(asyncResult);

        private static IAsyncResult Background(Action action, AsyncCallback callback, object state)
        {
            var result = new Completed(state);
            try
            {
                action();
            }
            catch (Exception ex)
            {
                result.Error = ex;
            }
            callback?.Invoke(result);
            return result;
        }

        private static void End(IAsyncResult asyncResult)
        {
            if (((Completed)asyncResult).Error != null)
                throw ((Completed)asyncResult).Error;
        }

        private static NotSupportedException Unsupported(string stWhat) => new NotSupportedException("The device stand-in has no " + stWhat + ".");

        /// <summary>The size of the buffer the device's runtime takes a request into (as the 50000 bytes in the editor's example).</summary>
        public int CommunicationBufferSize { get; set; } = 50000;

        public Version RuntimeSystemVersion => null;

        bool IOnlineDevice5.HasProperty(TargetProperties property) => false;

        IDeviceIdentification IOnlineDevice5.GetTargetIdent(out string stDeviceName, out string stVendorName, out string stNodeName) => throw Unsupported("target identification");

        public IDeviceIdentification GetTargetIdent(out string stDeviceName, out string stVendorName, out string stNodeName, out Version runtimeVersion) => throw Unsupported("target identification");

        public string[] ReadApplicationList() => throw Unsupported("applications");

        public string[] ReadApplicationList(int nStartIndex, int nMaxCount) => throw Unsupported("applications");

        public void ReadApplicationList(out string[] names, out ApplicationState[] states) => throw Unsupported("applications");

        public void ReadApplicationList2(out string[] appNames, out IOnlineApplicationInfo[] appInfos) => throw Unsupported("applications");

        public void ReadApplicationList2(int nStartIndex, int nMaxCount, out string[] appNames, out IOnlineApplicationInfo[] appInfos) => throw Unsupported("applications");

        public void DeleteApplication(string stApplication) => throw Unsupported("applications");

        public void LoadBootApplication(string stAppName) => throw Unsupported("applications");

        public void RegisterBootApplication(string stAppName) => throw Unsupported("applications");

        public void WriteVariables(IOnlineVarRef[] variables) => throw Unsupported("variables");

        public void GetServiceStatus(IAsyncResult asyncres, out int nStatus, out byte byScalingFactor, out int nItemsComplete, out int nTotalItems) => throw Unsupported("service status");

        public void SetDeviceIdentification(IDeviceIdentification deviceId) => throw Unsupported("identification of its own");

        public ILoggerServiceHandler CreateLoggerServiceHandler() => throw Unsupported("log");

        public void AddMonitoringExpression(IMonitoringExpression monexp) => throw Unsupported("monitoring");

        public void RemoveMonitoringExpression(IMonitoringExpression monexp) => throw Unsupported("monitoring");

        public IDeviceUserManagement CreateUserManagement() => throw Unsupported("users");

        public IDeviceRightsManagement CreateRightsManagement() => throw Unsupported("users");

        public IPLCShellServiceHandler CreatePLCShellServiceHandler() => throw Unsupported("PLC shell");

        public IDeviceTraceManager CreateTraceManager(ITraceObjectFactory factory) => throw Unsupported("traces");

        public void ResetOrigin() => throw Unsupported("reset to origin");

        public void ResetOrigin(ResetOriginConfigurations configuration) => throw Unsupported("reset to origin");

        public ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand, int nProtocolId) => throw Unsupported("other protocols");

        public ICustomServiceWriter CreateCustomService(long lCommandGroup, int nCommand, int nProtocolId) => throw Unsupported("other protocols");

        public IAsyncResult BeginExecuteThreadedService(IServiceWriter service, AsyncCallback callback, object state, int nThreadID) => BeginExecuteService(service, callback, state);

        public IServiceReader ExecuteServiceSyncronously(IServiceWriter serviceWriter, TimeSpan timeout) => ExecuteService(serviceWriter);

        public byte[] CreateReadMonitoringService(IVarRef varRef, int id) => throw Unsupported("monitoring");

        public byte[] CreateReadMonitoringService2(IAddressInfo ai, int id, out string stErrorMsg) => throw Unsupported("monitoring");

        public IList<byte> CreateMonitoring2ReadByteCode(IVarRef varRef, out uint uiByteSize) => throw Unsupported("monitoring");

        public IList<byte> CreateMonitoring2ReadByteCode2(IAddressInfo ai, out uint uiByteSize, out string stErrorMsg) => throw Unsupported("monitoring");

        public bool SendFileDownloadNotificationService(string stApplicationName, FileDownloadNotificationMode mode) => throw Unsupported("applications");

        public void SwitchOperatingMode(DeviceOperatingMode mode) => throw Unsupported("operating modes");

        public void Wink() => throw Unsupported("wink");

        public void ResetLoggedOnUser() => throw Unsupported("users");

        public void SetLoggedOnUser(string stUser, string stPassword) => throw Unsupported("users");

        public bool SendEchoService(bool bSendPayload, out TimeSpan duration, out int nPayloadSize) => throw Unsupported("echo service");
    }
}
