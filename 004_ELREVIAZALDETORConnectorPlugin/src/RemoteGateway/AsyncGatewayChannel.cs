/*
 * Manages one channel to a target device over a remote gateway connection, named by a device
 * address whose node id becomes PlcId. ConnectAsync sends an open-channel request and, on success,
 * hands the returned handle, buffer size and byte order to SetOpenChannelResult, which also
 * registers the channel with the connection. SendRequestAsync wraps payloads in channel requests
 * while a valid handle is held. DisconnectAsync and error replies both unregister the channel and
 * reset the handle to Invalid, and IsConnected is derived from the handle alone.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;
using TargetByteOrder = _3S.ElreVia.Core.Online.TargetByteOrder;
using ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway;
using ELREVIA.ZALDETOR.AutomationServerCommon.Utils;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway
{
    internal class AsyncGatewayChannel
    {
        public long PlcId { get; }
        public TargetByteOrder ByteOrder { get; private set; }

        /// <summary>
        /// Shared by every instance; Interlocked.Increment gives each channel a distinct id,
        /// starting at 1.
        /// </summary>
        private static long _sChannelIdCount = 0;

        private long ChannelId { get; } = Interlocked.Increment(ref _sChannelIdCount);

        /// <summary>
        /// Stays -1 until an open-channel reply has been applied by SetOpenChannelResult.
        /// </summary>
        public int CommunicationBufferSize { get; private set; } = -1;


        internal readonly IZaldetorGatewayConnection Connection;

        public IDeviceAddress Address { get; }

        internal ChannelHandle ChannelHandle = ChannelHandle.Invalid;

        /// <summary>
        /// Set from 0 to 1 by the first ConnectAsync and never reset, so each instance can connect
        /// only once, even after a disconnect.
        /// </summary>
        private int _connectionAttempts;
        private readonly string AddressString;

        public AsyncGatewayChannel(IZaldetorGatewayConnection connection, IDeviceAddress address)
        {
            Connection = connection ?? throw new ArgumentNullException("connection");

            Address = address ?? throw new ArgumentNullException("address");
            AddressString = Address.ToString();

            // PlcId is taken from the address text and is later reported in the
            // channel-established event.
            PlcId = NodeIdAddressHelper.ParseNodeIdBasedAddress(AddressString);
        }

        public bool IsConnected => ChannelHandle != ChannelHandle.Invalid;

        public async Task<ChannelHandle> ConnectAsync()
        {
            // The atomic swap lets only one caller through, even when calls race; any later call
            // throws.
            if (Interlocked.CompareExchange(ref _connectionAttempts, 1, 0) != 0)
            {
                throw new OnlineManager2GatewayException($"Connect already called on channel {ChannelId}!",
                    RtsResult.ZALDETORGatewayOpenChannelConnectCalledMultipleTimesError);
            }

            var request = new OpenChannelRequest(ChannelHandle, AddressString);
            var response = await Connection.Connection.SendRequestAsync(request);

            // A session conflict is reported with its own message rather than the generic check; a
            // null or blank session description becomes "<unknown>" before being formatted in.
            if (response.RtsResult == RtsResult.ZALDETORGatewayOpenChannelTargetAlreadyConnected)
            {
                var sessionInfo = response.DebugSession?.Start.Information;
                if (string.IsNullOrWhiteSpace(sessionInfo))
                {
                    sessionInfo = "<unknown>";
                }

                var exception =
                    new InteractiveLoginFailedException(string.Format(Resources.RemoteGatewayClosedDueToSessionConflict, sessionInfo), false);
                ZALDETORMessage.CreateAndAddExceptionMessage(Resources.AutomationServerRemoteGatewayName, exception);
                throw exception;
            }

            // The generic check runs only after the conflict case has been handled.
            ExceptionHelper.CheckAndThrowException(response);

            // An Invalid handle is refused because IsConnected and SendRequestAsync treat Invalid
            // as "not connected".
            if (response.ChannelHandle == ChannelHandle.Invalid)
            {
                throw new OnlineManager2GatewayException("Invalid channel handle returned by server!",
                    RtsResult.ZALDETORGatewayOpenChannelInvalidChannelHandleReceivedError);
            }

            var handle = response.ChannelHandle;
            SetOpenChannelResult(handle, response.ComBufferSize, response.BigEndian);

            // SetOpenChannelResult has just stored the handle, so this checks that the field now
            // matches the value in the reply.
            Trace.Assert(handle == ChannelHandle, $"Channel handle mismatch: {handle} != {ChannelHandle}");

            Connection.Connection.EventManager.RaiseGatewayChannelEstablishedEvent(
                new GatewayChannelEstablishedEventArgs(Connection.Connection.GatewayUrl, PlcId, handle, response));

            return handle;
        }

        /// <summary>
        /// Applies the open-channel reply: the uint buffer size is stored as int, and the
        /// endianness flag maps true to BigEndian and false to LittleEndian, before the channel is
        /// registered.
        /// </summary>
        internal void SetOpenChannelResult(ChannelHandle handle, uint comBufferSize, bool bigEndian)
        {
            ChannelHandle = handle;
            CommunicationBufferSize = (int)comBufferSize;
            ByteOrder = bigEndian ? TargetByteOrder.BigEndian : TargetByteOrder.LittleEndian;

            Connection.RegisterChannel(this);
        }

        public async Task DisconnectAsync()
        {
            // If the channel was never opened or is already closed, nothing happens, not even
            // unregistering.
            if (ChannelHandle == ChannelHandle.Invalid)
            {
                return;
            }

            Connection.UnregisterChannel(this);

            try
            {
                // If the gateway link is already down, no close request is sent, but the finally
                // block still clears the handle.
                if (!Connection.IsConnectedInternal)
                {
                    return;
                }

                try
                {
                    var request = new CloseChannelRequest(ChannelHandle);
                    var response = await Connection.SendRequestAsync(request);

                    // A server error is only reported as a message and is not thrown, so the
                    // disconnect still completes.
                    if (response.RtsResult != RtsResult.NoError || !string.IsNullOrWhiteSpace(response.ErrorMessage))
                    {
                        ZALDETORMessage.CreateAndAddMessage(
                            string.Format(Resources.AsyncGatewayChannelDisconnectServerReturnedErrorMessage,
                                response.RtsResult,
                                response.ErrorMessage, Connection.IsConnectedInternal));
                    }
                }
                catch (Exception ex)
                {
                    // Still notify user, but don't hold up the connection further!

                    if (Connection.IsConnectedInternal)
                    {
                        ZALDETORMessage.CreateAndAddExceptionMessage("AsyncGatewayChannelDisconnect", ex);
                    }
                }
            }
            finally
            {
                // Runs on every path past the first check, so the channel never keeps a handle
                // after DisconnectAsync returns or throws.
                HandleDisconnect();
            }
        }

        internal void HandleDisconnect()
        {
            ChannelHandle = ChannelHandle.Invalid;
        }

        public async Task<ArraySegment<byte>> SendRequestAsync(ArraySegment<byte> payload)
        {
            // Fails fast before any traffic when the channel has no handle.
            if (ChannelHandle == ChannelHandle.Invalid)
            {
                throw new DeviceNotConnectedException(Utils.GetCustomNotConnectedText());
            }

            var request = new SendChannelRequest(ChannelHandle, payload);

            var response = await Connection.SendRequestAsync(request);

            if (response.RtsResult != RtsResult.NoError || !string.IsNullOrWhiteSpace(response.ErrorMessage))
            {
                ZALDETORMessage.CreateAndAddErrorMessage(
                    string.Format(Resources.RemoteGatewayChannelClosedError,
                        response.ErrorMessage, response.RtsResult));

                // Local state is cleared before the exception helper is called, so the channel
                // counts as disconnected even if an exception propagates.
                Connection.UnregisterChannel(this);
                HandleDisconnect();

                ExceptionHelper.CheckAndThrowException(response);
            }

            return response.ExtraPayload;
        }
    }
}
