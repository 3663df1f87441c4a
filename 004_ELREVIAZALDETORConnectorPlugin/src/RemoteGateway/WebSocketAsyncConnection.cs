/*
 * Runs many request/response exchanges over a single gateway frame socket. A caller registers a
 * handler under a fresh id in the open-request table and queues it. The writer loop, woken by the
 * semaphore, sends queued frames. The reader loop matches responses to handlers by id, raises
 * notifications as events, and stops on a close frame or an error. One cancellation token source
 * stops both loops; the reader then fails or cancels every open request, and once both loops end
 * the frame socket is disposed.
 */
using System;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Online;
using ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;

namespace ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway
{
    public partial class WebSocketAsyncConnection : IWebSocketAsyncConnection, IDisposable
    {
        /// <summary>
        /// Counter behind GetNextRequestId; it is changed only under the _openRequests lock.
        /// </summary>
        private int _lastRequestId;

        /// <summary>
        /// Requests still awaiting a reply, keyed by id. The dictionary object is also the lock
        /// that guards the id counter.
        /// </summary>
        private readonly Dictionary<RequestId, Handler> _openRequests = new Dictionary<RequestId, Handler>();

        #region abstract base
        
        /// <summary>
        /// Untyped view of a pending request, so the table and the send queue can hold handlers of
        /// any reply type.
        /// </summary>
        private abstract class Handler
        {
            internal readonly AbstractMessageWithId RequestToSend;

            internal abstract void Handle(AbstractAnyResponse response);

            internal abstract void Cancel();

            internal abstract void HandleException(Exception ex);

            protected Handler(AbstractMessageWithId requestToSend)
            {
                RequestToSend = requestToSend ?? throw new ArgumentNullException(nameof(requestToSend));
            }
        }
        #endregion

        #region typed inheritors
        private partial class Handler<TReply> : Handler
        {
            private readonly WebSocketAsyncConnection _parent;
            internal readonly Timer TimeoutTimer;
            internal readonly TaskCompletionSource<TReply> TCS = new TaskCompletionSource<TReply>();

            public Handler(AbstractMessageWithId requestToSend, WebSocketAsyncConnection parent) : base(requestToSend)
            {
                _parent = parent;
                // A period of -1 ms turns off repetition, so the timer fires once, counted from
                // when the handler is created rather than from when it is sent.
                TimeoutTimer = new Timer(TimerExpired, null, parent._idleTimeout, TimeSpan.FromMilliseconds(-1));
            }

            /// <summary>
            /// Only the call that actually completes the task goes on to post a warning and fail
            /// and dispose the whole connection. A timer firing after a reply or cancellation stops
            /// there.
            /// </summary>
            internal void TimerExpired(object a)
            {
                TimeoutTimer.Dispose();
                var msg = string.Format(Resources.RequestTimeoutExpiredWarningMessage, _parent._idleTimeout, RequestToSend.GetType().Name);
                var ex = new TimeoutException(msg);
                if (!TCS.TrySetException(ex))
                    return;
                ZALDETORMessage.CreateAndAddMessage(
                    msg,
                    severity: Severity.Warning);
                _parent.ClearAllOpenRequests(ex);
                _parent.Dispose();
            }

            internal override void Cancel()
            {
                TimeoutTimer.Dispose();
                TCS.TrySetCanceled();
            }

            /// <summary>
            /// Stopping the timer first keeps a later expiry from tearing down the connection; the
            /// Try calls make a second completion a no-op.
            /// </summary>
            internal override void HandleException(Exception ex)
            {
                TimeoutTimer.Dispose();
                TCS.TrySetException(ex);
            }

            internal Task<TReply> Task => TCS.Task;
        }

        private partial class Handler<TReply, TNotification> : Handler<TReply>
        {
            /// <summary>
            /// Callback for notifications belonging to this request; the constructor rejects null.
            /// </summary>
            internal Action<TNotification> HandleNotification;

            public Handler(AbstractMessageWithId requestToSend, WebSocketAsyncConnection parent, Action<TNotification> handleNotification) : base(requestToSend, parent)
            {
                HandleNotification = handleNotification ?? throw new ArgumentNullException(nameof(handleNotification));
            }
        }

        #endregion

        /// <summary>
        /// Field initializers run before this body, so _cts, the queue and the semaphore already
        /// exist when the loops start. The disposer continuation runs however the loops end.
        /// </summary>
        internal WebSocketAsyncConnection(Uri url, IGatewayFrameSocket frameConnection, Action closeCallback, ITriggerZaldetorGatewayEvents eventManager, TimeSpan idleTimeout)
        {
            GatewayUrl = url ?? throw new ArgumentNullException(nameof(url));
            _frameConnection = frameConnection ?? throw new ArgumentNullException(nameof(frameConnection));
            _closeCallback = closeCallback ?? throw new ArgumentNullException(nameof(closeCallback));
            EventManager = eventManager ?? throw new ArgumentNullException(nameof(eventManager));
            _idleTimeout = idleTimeout;
            _readerTask = Task.Run(ReaderLoop);
            _writerTask = Task.Run(WriterLoop);
            _disposerTask = Task.WhenAll(_readerTask, _writerTask).ContinueWith(t => _frameConnection.Dispose());
        }

        public Uri GatewayUrl { get; }
        public ITriggerZaldetorGatewayEvents EventManager { get; }

        public bool IsConnected => _frameConnection.IsConnected && !_cts.IsCancellationRequested;

        /// <summary>
        /// Volatile because TriggerAsyncDisconnect may set it on any thread, while the writer reads
        /// it after its loop ends.
        /// </summary>
        private volatile CloseMessage _closeMessage;

        #region Reader and Writer loops

        private async Task ReaderLoop()
        {
            Exception failureCause = null;
            try
            {
                while (!_cts.Token.IsCancellationRequested)
                {
                    AbstractGatewayMessage m = await _frameConnection.ReadFrameAsync(_cts.Token).ConfigureAwait(false);
                    // A close frame from the peer ends reading. Its status and message become the
                    // failure cause for all open requests, and a close frame is prepared to send
                    // back.
                    if (m is CloseMessage closeMessage)
                    {
                        failureCause = new ZALDETORException($"{closeMessage.CloseStatus}: {closeMessage.Message}");
                        TriggerAsyncDisconnect(WebSocketCloseStatus.EndpointUnavailable, "bye");
                        return;
                    }
                    else if (m is AbstractAnyResponse response)
                    {
                        // Dispatch runs under the table lock, so a handler cannot be removed
                        // mid-dispatch; a throwing Handle fails only that request.
                        lock (_openRequests)
                        {
                            if (_openRequests.TryGetValue(response.RequestId, out Handler handler))
                            {
                                try
                                {
                                    handler.Handle(response);
                                }
                                catch (Exception ex)
                                {
                                    handler.HandleException(ex);
                                }
                            }
                            else
                            {
                                // Reached when a response's id is no longer in the table, for
                                // example after it timed out or the table was cleared.
                                ZALDETORMessage.CreateAndAddMessage($"Remote Gateway: Ignoring stale message {m.GetType().Name}!",
                                                                severity: Severity.Warning);
                            }
                        }
                    }
                    else if (m is AbstractGatewayNotification notification)
                    {
                        var args = new GatewayNotificationEventArgs(notification, GatewayUrl);
                        EventManager.RaiseGatewayNotificationEvent(args);
                    }
                    else
                    {
                        ZALDETORMessage.CreateAndAddMessage($"Remote Gateway: Ignoring unknown message type {m.GetType().Name}!",
                                                                severity: Severity.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from reading or dispatching becomes the failure cause for the open
                // requests.
                failureCause = ex;
                TriggerAsyncDisconnect(WebSocketCloseStatus.EndpointUnavailable, "bye");
            }
            finally
            {
                // Cancelling here is what stops the writer loop. Without a failure cause, reading
                // stopped because the token was cancelled, so the open requests are cancelled
                // instead of faulted.
                _closeCallback();
                _cts.Cancel();
                if (failureCause != null)
                    ClearAllOpenRequests(failureCause);
                else
                {
                    lock (_openRequests)
                    {
                        foreach (var handler in _openRequests.Values)
                        {
                            handler.Cancel();
                        }
                        _openRequests.Clear();
                    }
                }
            }
        }

        private async Task WriterLoop()
        {
            while (!_cts.Token.IsCancellationRequested)
            {
                Handler h = null;
                try
                {
                    // Each Release wakes one pass. A wake-up with an empty queue, as from
                    // TriggerAsyncDisconnect, just loops back to check the token.
                    await _sendSem.WaitAsync(_cts.Token).ConfigureAwait(false);
                    lock (_sendQueue)
                    {
                        if (_sendQueue.Count == 0)
                        {
                            continue;
                        }
                        h = _sendQueue.Dequeue();
                    }
                    // The frame is sent outside the queue lock, so callers can keep queuing while
                    // the send runs.
                    await _frameConnection.SendFrameAsync(h.RequestToSend).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // Send errors fail the dequeued request and the loop keeps going; the short delay keeps a
                    // broken socket from causing a busy spin.
                    h?.HandleException(ex);
                    await Task.Delay(10).ConfigureAwait(false);
                }
            }
            // Once the loop has stopped, a pending close frame is sent a single time, and errors
            // are ignored.
            if (_closeMessage != null)
            {
                try
                {
                    await _frameConnection.SendFrameAsync(_closeMessage).ConfigureAwait(false);
                }
                catch (Exception)
                {
                    // ignore
                }
            }
        }

        /// <summary>
        /// The returned task completes after both loops have ended and the frame socket has been
        /// disposed.
        /// </summary>
        public Task WaitForShutdownAsync()
        {
            _cts.Cancel();
            return _disposerTask;
        }

        public void Dispose()
        {
            try
            {
                _cts.Cancel();
            }
            catch (Exception e)
            {
                ZALDETORMessage.CreateAndAddExceptionMessage("AsyncConnectionDispose", e);
            }
            _frameConnection.Dispose();
            // Requests still open fail with a not-connected error instead of waiting for their
            // timeouts.
            var ex = new OnlineManager2GatewayException("WebSocketAsyncConnection was disposed.", RtsResult.ZALDETOR_GW_NOTCONN);
            ClearAllOpenRequests(ex);

            AsyncHelper.AwaitMessageLoop(_readerTask, false);
            AsyncHelper.AwaitMessageLoop(_writerTask, false);
            _readerTask.Dispose();
            _writerTask.Dispose();
        }

        private void ClearAllOpenRequests(Exception exception)
        {
            lock (_openRequests)
            {
                foreach (var handler in _openRequests.Values)
                {
                    handler.HandleException(exception);
                }
                _openRequests.Clear();
            }
        }

        /// <summary>
        /// This does not cancel the token, so the close frame goes out only after something else
        /// cancels it, such as the reader's finally block after a close frame or an error.
        /// </summary>
        public void TriggerAsyncDisconnect(
            WebSocketCloseStatus closeStatus = WebSocketCloseStatus.EndpointUnavailable,
            string message = "bye")
        {
            _closeMessage = new CloseMessage(closeStatus, message);
            _sendSem.Release();
            _closeCallback();
        }
        #endregion

        /// <summary>
        /// Skips zero and any id still in use, and throws OperationCanceledException once shutdown
        /// has begun. For example, if _lastRequestId is 4 and id 5 is still open, the result is 6.
        /// </summary>
        public RequestId GetNextRequestId()
        {
            RequestId result;
            lock (_openRequests)
            {
                _cts.Token.ThrowIfCancellationRequested();
                // we don't expect the counter to roll over at all during a session; however, let's be safe and loop until we find an available ID
                do
                {
                    _lastRequestId++;
                    result = new RequestId(_lastRequestId);
                } while (result == RequestId.Zero || _openRequests.ContainsKey(result));
            }
            return result;
        }

        public Task<TResponse> SendRequestAsync<TResponse>(AbstractRequestWithResponse<TResponse> request)
            where TResponse : AbstractFinalResponse
        {
            return SendRequestAsync(new Handler<TResponse>(request, this));
        }

        public Task<TResponse> SendRequestAsync<TResponse, TNotification>(AbstractRequestWithResponse<TResponse> request, Action<TNotification> notificationHandler)
            where TResponse : AbstractFinalResponse
        {
            return SendRequestAsync(new Handler<TResponse, TNotification>(request, this, notificationHandler));
        }

        private Task<TResponse> SendRequestAsync<TResponse>(Handler<TResponse> job)
        {
            // immediately initialize id and register the callback
            job.RequestToSend.RequestId = GetNextRequestId();
            // The id is assigned before this check, so a rejected request still uses up an id.
            if (!IsConnected)
                throw new GWNotConnectedException(Resources.ErrEdgeGatewayNotConnectedToTheServer);
            lock (_openRequests)
            {
                _cts.Token.ThrowIfCancellationRequested();
                // Registering before queuing ensures a response cannot arrive before its handler
                // is in the table.
                _openRequests.Add(job.RequestToSend.RequestId, job);
            }
            // queue message for sending
            lock (_sendQueue)
            {
                _sendQueue.Enqueue(job);
            }
            // One Release per queued handler, matching one writer pass per frame.
            _sendSem.Release();
            // The request is removed from the table however it ends; the unwrapped task passes the
            // original fault or cancellation to the caller.
            return job.Task.ContinueWith(t =>
            {
                lock (_openRequests)
                    _openRequests.Remove(job.RequestToSend.RequestId);
                return t;
            }).Unwrap();
        }

        private readonly CancellationTokenSource _cts = new CancellationTokenSource();

        private readonly Queue<Handler> _sendQueue = new Queue<Handler>();
        /// <summary>
        /// Starts at zero. Its count is queued handlers plus extra wake-ups from
        /// TriggerAsyncDisconnect.
        /// </summary>
        private readonly SemaphoreSlim _sendSem = new SemaphoreSlim(0);

        private readonly IGatewayFrameSocket _frameConnection;
        private readonly Action _closeCallback;
        private readonly TimeSpan _idleTimeout;

        /// <summary>
        /// The loop tasks are kept so Dispose can wait on them and WaitForShutdownAsync can return
        /// the combined disposer task.
        /// </summary>
        private readonly Task _readerTask;
        private readonly Task _writerTask;
        private readonly Task _disposerTask;
    }
}
