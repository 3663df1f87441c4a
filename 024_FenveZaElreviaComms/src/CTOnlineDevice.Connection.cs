using System;
using System.IO;
using System.Threading;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;

namespace FenveZa.Elrevia.Comms
{
    /// <summary>
    /// The rest of the drive's online device: the disconnect that the shared disconnect, a failed login and a lost
    /// gateway or device end in, and the asynchronous result of a service sent through the channel.
    /// </summary>
    internal partial class CTOnlineDevice
    {
        /// <summary>
        /// Closes the connection: the before-logout handlers may veto it unless it is forced; the download handlers
        /// are unhooked, the DUP online service leaves the address, the gateway is disconnected and the after-logout
        /// event reports it. A disconnect while one runs, or with no connection, does nothing.
        /// </summary>
        private void Disconnect(bool force, string stReason)
        {
            if (_disconnecting || !_connected)
            {
                return;
            }
            _disconnecting = true;
            try
            {
                if (!force)
                {
                    OnBeforeDeviceLogout(new OnlineCancelEventArgs(this.DeviceObjectGuid));
                }
                ((IOnlineManager2)_onlmgr).BeforeApplicationDownload -= BeforeApplicationDownload;
                ((IOnlineManager2)_onlmgr).AfterApplicationDownload -= AfterApplicationDownload;
                if (_deviceAddress != null)
                {
                    DupOnlineServices.GetOnlineService(this).DisconnectFromDevice(_deviceAddress);
                }
                _owners.Clear();
                _connected = false;
                _dwSessionId = 0;
                if (_gateway != null && _gateway.IsConnected)
                {
                    _gateway.Disconnect();
                }
                OnAfterDeviceLogout(new OnlineEventArgs(this.DeviceObjectGuid));
            }
            finally
            {
                _disconnecting = false;
            }
        }

        /// <summary>A service sent through the channel: completes with the reply (or the failure) that the channel gives.</summary>
        private sealed class ExecuteServiceAsyncResult : IAsyncResult
        {
            private readonly AsyncCallback _callback;
            private readonly ManualResetEvent _done = new ManualResetEvent(false);

            public ExecuteServiceAsyncResult(IServiceWriter service, AsyncCallback callback, object state)
            {
                Service = service;
                _callback = callback;
                AsyncState = state;
            }

            public IServiceWriter Service { get; }

            public IAsyncResult ChannelAsyncResult { get; set; }

            public Stream ReplyStream { get; set; }

            public TargetByteOrder ByteOrder { get; set; }

            public Exception Exception { get; private set; }

            public object AsyncState { get; }

            public WaitHandle AsyncWaitHandle => _done;

            public bool CompletedSynchronously { get; private set; }

            public bool IsCompleted { get; private set; }

            public void SetComplete(bool bCompletedSynchronously, Exception exception)
            {
                Exception = exception;
                CompletedSynchronously = bCompletedSynchronously;
                IsCompleted = true;
                _done.Set();
                _callback?.Invoke(this);
            }
        }

        /// <summary>The channel's reply, read into memory so that it can be read from its start again.</summary>
        private sealed class SeekableInputStream : MemoryStream
        {
            public SeekableInputStream(Stream reply)
            {
                reply.CopyTo(this);
                Position = 0;
            }
        }
    }
}
