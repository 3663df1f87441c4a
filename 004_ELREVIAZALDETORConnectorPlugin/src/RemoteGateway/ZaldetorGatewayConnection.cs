/*
 * Connects to a remote gateway server by taking a WebSocket connection from the shared pool for a
 * URI built from the driver parameters, and exposes it through the classic Begin/End asynchronous
 * pattern. Device enumeration, name resolution and address resolution each send one name-service
 * request; every node reported, whether in streamed notifications or in the final response, is
 * turned into a target description and passed to the caller's callback. The pending connect task,
 * the connection timeout and the table of registered channels are shared state guarded by one
 * semaphore. BeginConnect must run before any request, because the Connection property throws
 * until the connect task has completed; BeginDisconnect resets the state so the instance can
 * connect again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway;
using ELREVIA.ZALDETOR.AutomationServerCommon.Utils;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Online.GwClient;

namespace ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway
{
    internal class ZaldetorGatewayConnection : IZaldetorGatewayConnection
    {
        /// <summary>
        /// Used when a custom timeout below the 40 second minimum is requested (see
        /// SetCustomConnectionTimeout): it falls back to this default, not to the minimum.
        /// </summary>
        internal static readonly TimeSpan DefaultConnectionTimeout = TimeSpan.FromSeconds(120);
        private static readonly TimeSpan MinConnectionTimeout = TimeSpan.FromSeconds(40);
        /// <summary>
        /// Idle timeout used when BeginConnect is given 0 ms; nonzero values below the 5 second
        /// minimum are raised to that minimum.
        /// </summary>
        internal static readonly TimeSpan DefaultIdleTimeout = TimeSpan.FromSeconds(30);
        private static readonly TimeSpan MinIdleTimeout = TimeSpan.FromSeconds(5);
        /// <summary>
        /// OEM data is copied only when it is strictly shorter than this, so 255 bytes are kept and
        /// 256 bytes are dropped.
        /// </summary>
        private const int MaxOemDataSize = 256;

        /// <summary>
        /// Bits in the node's Flags. The supported bit is tested first, so flags 0x3 give
        /// Available, not Required.
        /// </summary>
        private const uint EncryptedCommSupported = 0x00000001;
        private const uint EncryptedCommRequired = 0x00000002;

        /// <summary>
        /// Count of 1 makes this a mutex over ConnectionTask, ConnectionTimeout and
        /// _activeChannels. SemaphoreSlim is not reentrant, so the locking properties below must
        /// not be read while it is held.
        /// </summary>
        private readonly SemaphoreSlim _sem = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Null means never connected or disconnected; a non-null value, even a faulted one, makes
        /// BeginConnect throw.
        /// </summary>
        private Task<IWebSocketAsyncConnection> ConnectionTask;
        private TimeSpan ConnectionTimeout = DefaultConnectionTimeout;
        private readonly Dictionary<ChannelHandle, AsyncGatewayChannel> _activeChannels = new Dictionary<ChannelHandle, AsyncGatewayChannel>();

        /// <summary>
        /// Starts the chosen name-service operation in its constructor and hands the task to the
        /// base class. Each overload picks enumeration, address resolution or name resolution.
        /// </summary>
        private class EnumDevicesAsyncResult : AbstractAsyncResult
        {
            private readonly EnumDevicesCallback _deviceCallback;
            public EnumDevicesAsyncResult(ZaldetorGatewayConnection connection, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
                : base(asyncCallback, state, forcePrimaryThread: true)
            {
                this._deviceCallback = deviceCallback;
                Task task = connection.EnumDevicesAsync(DeviceCallback);
                RegisterOriginalTask(task);
            }
            public EnumDevicesAsyncResult(ZaldetorGatewayConnection asyncConnection, byte byAddrComponentLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
                : base(asyncCallback, state, forcePrimaryThread: true)
            {
                this._deviceCallback = deviceCallback;
                Task task = asyncConnection.ResolveAddressAsync(byAddrComponentLength, byAddress, DeviceCallback);
                this.RegisterOriginalTask(task);
            }
            public EnumDevicesAsyncResult(ZaldetorGatewayConnection asyncConnection, string stNodeName, bool bFinishWithFirstNode, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
                : base(asyncCallback, state, forcePrimaryThread: true)
            {
                this._deviceCallback = deviceCallback;
                Task task = asyncConnection.ResolveNameAsync(stNodeName, DeviceCallback, bFinishWithFirstNode);
                this.RegisterOriginalTask(task);
            }
            /// <summary>
            /// Runs for each streamed notification and again for the final response. Null or empty
            /// node lists and a missing caller callback are ignored.
            /// </summary>
            private void DeviceCallback(INameServiceResolvePortion message)
            {
                if (message.NodeInfo == null || message.NodeInfo.Count <= 0 || this._deviceCallback == null)
                    return;

                foreach (ServerGatewayNodeInfo serverGatewayNodeInfo in message.NodeInfo)
                {
                    ITargetDescription2 targetDescription = ConvertTargetDescription(serverGatewayNodeInfo);
                    // The async result itself is passed along so the caller can match devices to
                    // the operation.
                    this._deviceCallback(targetDescription, this);
                }
            }
        }

        public IGatewayDriver Driver
        {
            [DebuggerStepThrough]
            get { return ZaldetorGatewayDriver.LazyInstance.Value; }
        }

        public IGatewayParams DriverParams { get; }

        /// <summary>
        /// True once the connect task ran to completion, even if the socket later reports it is not
        /// connected. IsConnectedInternal adds that live check.
        /// </summary>
        bool IGatewayConnection.IsConnected
        {
            get
            {
                using (SemaphoreSlimHelper.Acquire(_sem))
                {
                    return ConnectionTask?.IsCompleted == true && ConnectionTask.Status == TaskStatus.RanToCompletion;
                }
            }
        }

        public bool IsConnectedInternal
        {
            get
            {
                using (SemaphoreSlimHelper.Acquire(_sem))
                {
                    return ConnectionTask?.IsCompleted == true && ConnectionTask.Status == TaskStatus.RanToCompletion && ConnectionTask.Result.IsConnected;
                }
            }
        }

        /// <summary>
        /// Throws while there is no task or it is still running. A faulted or canceled connect also
        /// throws here, because reading Result rethrows the task's exception inside an
        /// AggregateException.
        /// </summary>
        public IWebSocketAsyncConnection Connection
        {
            get
            {
                using (SemaphoreSlimHelper.Acquire(_sem))
                {
                    if (ConnectionTask?.IsCompleted == true)
                        return ConnectionTask.Result;
                    throw new OnlineManager2GatewayException(Properties.Resources.ErrEdgeGatewayNotConnectedToTheServer, RtsResult.eGWSTATE_NOTCONNECTED);
                }
            }
        }

        public ZaldetorGatewayConnection(IGatewayParams parameters)
        {
            this.DriverParams = parameters ?? throw new ArgumentNullException(nameof(parameters));
        }

        public IAsyncResult BeginConnect(AsyncCallback asyncCallback, object state)
        {
            return BeginConnect(asyncCallback, 0u, state);
        }

        /// <summary>
        /// Example: 0 ms gives 30 s, 3000 ms gives 5 s, 10000 ms gives 10 s. The URI is built
        /// before the lock is taken, so a failure there leaves ConnectionTask untouched.
        /// </summary>
        public IAsyncResult BeginConnect(AsyncCallback asyncCallback, uint uiInactivityTimeoutMs, object state)
        {
            TimeSpan inactivityTimeout = TimeSpan.FromMilliseconds(uiInactivityTimeoutMs);
            if (uiInactivityTimeoutMs == 0)
            {
                inactivityTimeout = DefaultIdleTimeout;
            }
            else if (inactivityTimeout < MinIdleTimeout)
            {
                inactivityTimeout = MinIdleTimeout;
            }

            Uri uri = ZaldetorGatewayDriver.CreateUriFromParams(DriverParams);

            using (SemaphoreSlimHelper.Acquire(_sem))
            {
                if (this.ConnectionTask != null)
                {
                    throw new OnlineManager2GatewayException("Connection already connected!", RtsResult.eGWSTATE_CONNECTED);
                }
                // The async delegate is unwrapped into a Task of the connection. ConnectionTimeout
                // is read when the delegate runs, so a timeout set after that point does not
                // affect this connect.
                this.ConnectionTask = Task.Run(delegate
                {
                    return APEnvironment.ServerWebSocketConnectionPool.GetOrCreateConnectionAsync(uri, ConnectionTimeout, inactivityTimeout);
                });
            }

            return AsyncHelper.AsAsyncResult(this.ConnectionTask, asyncCallback, state, true);
        }

        public void EndConnect(IAsyncResult result)
        {
            AsyncHelper.AwaitMessageLoop(result, true);
        }

        /// <summary>
        /// Example: 30 s is below the minimum and becomes the 120 s default, while 60 s is kept.
        /// Only connects started afterwards see the new value.
        /// </summary>
        public void SetCustomConnectionTimeout(int nTimeoutSeconds)
        {
            TimeSpan newConnectionTimeout = TimeSpan.FromSeconds(nTimeoutSeconds);
            using (SemaphoreSlimHelper.Acquire(_sem))
            {
                ConnectionTimeout = newConnectionTimeout >= MinConnectionTimeout ? newConnectionTimeout : DefaultConnectionTimeout;
            }
        }

        /// <summary>
        /// State is reset at once under the lock, so a new BeginConnect is accepted while the old
        /// connection is still being disposed by the continuation.
        /// </summary>
        public IAsyncResult BeginDisconnect(AsyncCallback asyncCallback, object state)
        {
            Task task;
            using (SemaphoreSlimHelper.Acquire(_sem))
            {
                // The connection is disposed only if it was actually obtained. A faulted or
                // canceled connect leaves nothing to dispose, so the continuation does nothing.
                task = this.ConnectionTask == null ? Task.CompletedTask : this.ConnectionTask.ContinueWith(
                    t => { if (t.Status == TaskStatus.RanToCompletion) t.Result.Dispose(); },
                    TaskContinuationOptions.HideScheduler|TaskContinuationOptions.RunContinuationsAsynchronously);
                // Channels are told about the disconnect and then dropped, so a later
                // UnregisterChannel for them finds nothing and does nothing.
                this.ConnectionTask = null;
                foreach (AsyncGatewayChannel channel in _activeChannels.Values)
                {
                    channel.HandleDisconnect();
                }
                _activeChannels.Clear();
            }
            return AsyncHelper.AsAsyncResult(task, asyncCallback, state, true);
        }

        public void EndDisconnect(IAsyncResult asyncResult)
        {
            AsyncHelper.AwaitMessageLoop(asyncResult, true);
        }

        /// <summary>
        /// The new channel is not tracked here; it appears in _activeChannels only after
        /// RegisterChannel is called with a valid handle.
        /// </summary>
        public IChannel CreateChannel(IDeviceAddress address)
        {
            return new ZaldetorGatewayChannel(this, address);
        }

        public IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            return new EnumDevicesAsyncResult(this, deviceCallback, asyncCallback, state);
        }

        /// <summary>
        /// The timeout is ignored; the same holds for the timed BeginResolveAddress overload and
        /// for BeginResolveName.
        /// </summary>
        public IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, uint uiTimeoutMs, object state)
        {
            return BeginEnumDevices(deviceCallback, asyncCallback, state);
        }

        public void EndEnumDevices(IAsyncResult asyncResult)
        {
            AsyncHelper.AwaitMessageLoop(asyncResult, true);
        }

        /// <summary>
        /// Block driver resolution is not supported. This overload, the timed overload and
        /// EndResolveBlockDriverAddress all throw at once.
        /// </summary>
        public IAsyncResult BeginResolveBlockDriverAddress(_3S.ElreVia.Core.Online.GwClient.BlockDriverType blkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
             throw new GWException("Cannot resolve block driver addresses for ZALDETOR remote gateways.");
        }

        public IAsyncResult BeginResolveBlockDriverAddress(_3S.ElreVia.Core.Online.GwClient.BlockDriverType blkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, uint uiTimeoutMs, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
             throw new GWException("Cannot resolve block driver addresses for ZALDETOR remote gateways.");
       }

        public void EndResolveBlockDriverAddress(IAsyncResult asyncResult)
        {
             throw new GWException("Cannot resolve block driver addresses for ZALDETOR remote gateways.");
        }

        public IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            return new EnumDevicesAsyncResult(this, byAddrComponentLength, byAddress, deviceCallback, asyncCallback, state);
        }

        public IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, uint uiTimeoutMs, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            return BeginResolveAddress(byAddrComponentLength, byAddress, deviceCallback, asyncCallback, state);
        }

        public void EndResolveAddress(IAsyncResult asyncResult)
        {
            AsyncHelper.AwaitMessageLoop(asyncResult, true);
        }

        public IAsyncResult BeginResolveName(string stNodeName, uint uiTimeoutMs, bool bFinishWithFirstNode, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            return new EnumDevicesAsyncResult(this, stNodeName, bFinishWithFirstNode, deviceCallback, asyncCallback, state);
        }

        public void EndResolveName(IAsyncResult asyncResult)
        {
            AsyncHelper.AwaitMessageLoop(asyncResult, true);
        }

        /// <summary>
        /// A no-op, which matches the Begin overloads that ignore their timeouts.
        /// </summary>
        public void AdjustTimeout(uint uiRemainingTimeoutMs, IAsyncResult result, AdjustTimeoutUseCase usage)
        {
            return;
        }

        /// <summary>
        /// Notifications reach deviceCallback while the request is pending, and the final response
        /// is passed to it too after its error check. Any exception that is not a GWException is
        /// logged and rethrown as a GWException carrying only the message; GWExceptions pass
        /// through unchanged.
        /// </summary>
        private async Task EnumDevicesAsync(Action<INameServiceResolvePortion> deviceCallback)
        {
            try
            {
                ResolveAllRequest request = new ResolveAllRequest();
                NameServiceResolveResponse response = await Connection.SendRequestAsync<NameServiceResolveResponse, NameServiceResolveNotification>(request, deviceCallback);
                response.CheckAndThrowException();

                deviceCallback(response);
            }
            catch (Exception ex) when (!(ex is GWException))
            {
                ZALDETORMessage.CreateAndAddExceptionMessage("ZALDETOR remote gateway", ex, -1, Guid.Empty);
                throw new GWException(ex.Message);
            }
        }

        /// <summary>
        /// Same flow as EnumDevicesAsync; bFinishWithFirstNode is only passed on inside the
        /// request.
        /// </summary>
        private async Task ResolveNameAsync(string stNodeName, Action<INameServiceResolvePortion> deviceCallback, bool bFinishWithFirstNode)
        {
            try
            {
                ResolveNameRequest request = new ResolveNameRequest(stNodeName, bFinishWithFirstNode);
                NameServiceResolveResponse response = await Connection.SendRequestAsync<NameServiceResolveResponse, NameServiceResolveNotification>(request, deviceCallback);
                response.CheckAndThrowException();
                deviceCallback(response);
            }
            catch (Exception ex) when (!(ex is GWException))
            {
                ZALDETORMessage.CreateAndAddExceptionMessage("ZALDETOR remote gateway", ex, -1, Guid.Empty);
                throw new GWException(ex.Message);
            }
        }

        /// <summary>
        /// Same flow as EnumDevicesAsync, except that the address is first recoded and then
        /// checked.
        /// </summary>
        private async Task ResolveAddressAsync(byte byAddrComponentLength, byte[] byAddress, Action<INameServiceResolvePortion> deviceCallback)
        {
            try
            {
                string address = RecodeDeviceAddress(byAddrComponentLength, byAddress);
                // Skip addresses that cannot be parsed as node id based addresses.
                try
                {
                    NodeIdAddressHelper.ParseNodeIdBasedAddress(address);
                }
                catch (FormatException)
                {
                    // The task completes without any callback, so the caller sees zero devices and
                    // no error.
                    return;
                }

                ResolveAddressRequest request = new ResolveAddressRequest(address);
                NameServiceResolveResponse response = await Connection.SendRequestAsync<NameServiceResolveResponse, NameServiceResolveNotification>(request, deviceCallback);
                response.CheckAndThrowException();

                deviceCallback(response);
            }
            catch (Exception ex) when (!(ex is GWException))
            {
                ZALDETORMessage.CreateAndAddExceptionMessage("ZALDETOR remote gateway", ex, -1, Guid.Empty);
                throw new GWException(ex.Message);
            }
        }

        /// <summary>
        /// Each component is two bytes written as four uppercase hex digits, joined by dots.
        /// Example: length 2 and bytes 00 1A 2B 03 give "001A.2B03", which is exactly the 9
        /// characters set as capacity. A length of 0 gives a capacity of -1, which StringBuilder
        /// rejects. byAddress needs at least 2 × length bytes.
        /// </summary>
        private static string RecodeDeviceAddress(byte byAddrComponentLength, byte[] byAddress)
        {
            StringBuilder sb = new StringBuilder(byAddrComponentLength * 5 - 1);
            for (int index = 0; index < byAddrComponentLength; index++)
            {
                if (index != 0)
                {
                    sb.Append('.');
                }

                sb.Append(byAddress[2 * index].ToString("X2", CultureInfo.InvariantCulture));
                sb.Append(byAddress[2 * index + 1].ToString("X2", CultureInfo.InvariantCulture));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Empty addresses become null. The version string must parse as a System.Version,
        /// otherwise its constructor throws. The extended fields are filled only when the created
        /// object implements the newer interfaces.
        /// </summary>
        private static ITargetDescription2 ConvertTargetDescription(ServerGatewayNodeInfo info)
        {
            ITargetDescription2 description = APEnvironment.OnlineMgr.CreateTargetDescription2(CreateDeviceAddressOrNull(info.Address),
                CreateDeviceAddressOrNull(info.ParentAddress), (uint)info.Type, info.Id, new Version(info.Version).ToUint(), info.Name, info.TypeName, info.VendorName);

            if (description is ITargetDescription3 description3)
            {
                description3.BlockDriver = (_3S.ElreVia.Core.Online.GwClient.BlockDriverType)info.BlockDriver;
                description3.BlockDriverAddress = info.BlockDriverAddress;
            }

            if (description is ITargetDescription4 description4)
            {
                description4.RtsMaxChannels = info.RtsMaxChannels;
                description4.SerialNumber = info.SerialNumber;
                description4.Flags = info.Flags;
                description4.ByteOrder = (byte)info.ByteOrder;
                // The cast through ushort keeps the low 16 bits, then reads them as signed; for
                // example, 0x8001 becomes -32767.
                description4.GwRtsNsVersion = (short)(ushort)info.GwRtsNsVersion;
                description4.GwClientGwVersion = info.GwClientGwVersion;
                description4.RuntimeBlockDriver = (_3S.ElreVia.Core.Online.GwClient.BlockDriverType)info.RuntimeBlockDriver;
                description4.GatewayBlockDriver = (_3S.ElreVia.Core.Online.GwClient.BlockDriverType)info.GatewayBlockDriver;

                // Stays None when neither encryption bit is set.
                description4.Encryption = RuntimeEncryptionSupport.RuntimeEncryptionSupportNone;
                if ((info.Flags & EncryptedCommSupported) == EncryptedCommSupported)
                {
                    description4.Encryption = RuntimeEncryptionSupport.RuntimeEncryptionSupportAvailable;
                }
                else if ((info.Flags & EncryptedCommRequired) == EncryptedCommRequired)
                {
                    description4.Encryption = RuntimeEncryptionSupport.RuntimeEncryptionSupportRequired;
                }

                // Null or oversized OEM data is left unset rather than truncated.
                if (info.OemData != null && info.OemData.Length < MaxOemDataSize)
                {
                    description4.SetOemData(info.OemData);
                }
            }

            return description;
        }

        private static IDeviceAddress CreateDeviceAddressOrNull(string address)
        {
            return string.IsNullOrEmpty(address) ? null : ZaldetorGatewayDriver.CreateDeviceAddress(address);
        }

        /// <summary>
        /// Because Connection is read before any task exists, a missing connection throws here
        /// synchronously instead of faulting a returned task.
        /// </summary>
        public Task<TResponse> SendRequestAsync<TResponse>(AbstractRequestWithResponse<TResponse> request) where TResponse : AbstractFinalResponse
        {
            return Connection.SendRequestAsync(request);
        }

        internal Task<TResponse> SendRequestAsync<TResponse, TNotification>(AbstractRequestWithResponse<TResponse> request, Action<TNotification> notificationHandler)
            where TResponse : AbstractFinalResponse
        {
            return Connection.SendRequestAsync<TResponse, TNotification>(request, notificationHandler);
        }

        /// <summary>
        /// A duplicate handle makes Dictionary.Add throw ArgumentException, so a handle must be
        /// unregistered before it is reused.
        /// </summary>
        public void RegisterChannel(AsyncGatewayChannel asyncGatewayChannel)
        {
            Trace.Assert(asyncGatewayChannel.ChannelHandle != ChannelHandle.Invalid, "Register invalid channel handle");

            using (SemaphoreSlimHelper.Acquire(_sem))
            {
                _activeChannels.Add(asyncGatewayChannel.ChannelHandle, asyncGatewayChannel);
            }
        }

        public void UnregisterChannel(AsyncGatewayChannel asyncGatewayChannel)
        {
            if (asyncGatewayChannel.ChannelHandle == ChannelHandle.Invalid)
                return;

            using (SemaphoreSlimHelper.Acquire(_sem))
            {
                // The removal happens only when the same instance is registered under this handle,
                // so a newer channel holding that handle is not removed.
                if (_activeChannels.TryGetValue(asyncGatewayChannel.ChannelHandle, out AsyncGatewayChannel regChannel) && regChannel == asyncGatewayChannel)
                {
                    _activeChannels.Remove(asyncGatewayChannel.ChannelHandle);
                }
            }
        }
    }
}
