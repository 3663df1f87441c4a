/*
 * Implements a gateway channel that sends requests either in plain form through an
 * AsyncGatewayChannel or, once a TLS validator is set, through an SslStream. That SslStream sits
 * on an internal stream whose encrypted bytes travel as plain gateway requests. A plain request
 * goes from a MemoryStream to SendRequestAsyncResult and comes back in EndInternalSendRequest. A
 * secure request is written into the SslStream, sent encrypted in TlsDataWrittenCallback,
 * decrypted in EncryptedSendRequestCallback and collected in EndSecureSendRequest, which also
 * starts the next queued request. The TLS session is created lazily on the first secure send, and
 * only one secure request is in flight at a time.
 */
using _3S.ElreVia.Core.Online.GwClient;
using _3S.ElreVia.Core.Security;
using ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Online = _3S.ElreVia.Core.Online;

namespace ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway
{
    class ZaldetorGatewayChannel : Online.GwClient.IChannel4, ISecureChannel
    {
        /// <summary>
        /// Carries all traffic, both plain requests and the encrypted bytes of secure ones.
        /// </summary>
        private readonly AsyncGatewayChannel _asyncChannel;
        /// <summary>
        /// Guards TLS session setup, the request dictionary and the pending queue.
        /// </summary>
        private readonly object LOCK_SECURE_ASYNC_RESULT = new object();
        /// <summary>
        /// Holds the raw transport size after connect; it is reduced for TLS when a validator is
        /// set. BeginConnect's continuation overwrites it with the raw size, so the reduction
        /// sticks only if the validator is set after connect completes.
        /// </summary>
        private int _nCommBufferSize;

        private SslStream _sslStream;
        private InternalSecureStream _internalSecureStream;
        /// <summary>
        /// True while a secure request occupies the SslStream; new secure requests queue instead of
        /// writing.
        /// </summary>
        private bool _bBusy;

        /// <summary>
        /// Incremented before each use, so the first secure request gets ID 1.
        /// </summary>
        private uint _uiNextSecureRequestID;
        /// <summary>
        /// Holds each secure request from BeginSecureSendRequest until EndSecureSendRequest removes
        /// it.
        /// </summary>
        private readonly Dictionary<uint /** ID */, SecureRequestAsyncResult> _htSecureSendRequestAsyncResults = new Dictionary<uint, SecureRequestAsyncResult>();
        /// <summary>
        /// Requests that arrived while another was in flight, started in FIFO order.
        /// </summary>
        private readonly Queue<uint /** ID */> _pendingRequestIDs = new Queue<uint>();
        
        private ITlsCommunicationValidator _validator;

        private readonly ZaldetorGatewayConnection _connection;

        /// <summary>
        /// Set in BeginWriteSslStream to the request currently being written.
        /// </summary>
        public uint CurrentSecureRequestID { get; private set; }

        /// <summary>
        /// Must be non-empty for secure sends; it is used as the TLS target name unless the
        /// validator supplies a custom one, and it is always passed to the validator's checks.
        /// </summary>
        public string NodeName { get; set; } = String.Empty;

        public ZaldetorGatewayChannel(ZaldetorGatewayConnection connection, Online.IDeviceAddress address)
        {
            _asyncChannel = new AsyncGatewayChannel(connection, address);
            _connection = connection;
        }

        public Online.IDeviceAddress Address
        {
            get
            {
                return _asyncChannel.Address;
            }
        }

        public bool IsConnected
        {
            get
            {
                return _asyncChannel.IsConnected;
            }
        }

        public Online.TargetByteOrder ByteOrder
        {
            get
            {
                return _asyncChannel.ByteOrder;
            }
        }

        public ITlsCommunicationValidator TlsCommunicationValidator
        {
            get
            {
                return _validator;
            }
            set
            {
                _validator = value;
                // Recomputes the usable size in place from the current _nCommBufferSize.
                RecalculateChannelBufferSize();
            }
        }

        internal int RawCommunicationBufferSize
        {
            get
            {
                return _asyncChannel.CommunicationBufferSize;
            }
        }

        /// <summary>
        /// The lock matches the write in BeginConnect's continuation, which runs on another thread.
        /// </summary>
        public int CommunicationBufferSize
        {
            get
            {
                lock (this)
                {
                    return _nCommBufferSize;
                }
            }
        }

        /// <summary>
        /// Shrinks the buffer to the payload that fits after TLS framing. For example, a raw size
        /// of 32768 leaves 32744 after the crypt header; that holds one full 16384 record, giving
        /// 16040. A raw size of 16384 leaves 16360, which holds no full record, giving 16360 - 344
        /// = 16016. Anything below 368 becomes 0.
        /// </summary>
        private void RecalculateChannelBufferSize()
        {
            int nDataBufferSpace = 0;
            int nTotalRecords = 0;
            if (_nCommBufferSize < Utils.CMPOPENSSL_MAX_HEADER_SIZE + Utils.CRYPT_HEADER_SIZE)
            {
                _nCommBufferSize = 0;
                return;
            }
            nDataBufferSpace = _nCommBufferSize - Utils.CRYPT_HEADER_SIZE;
            nTotalRecords = nDataBufferSpace / Utils.CMPOPENSSL_MAX_RECORD_SIZE;
            if (nTotalRecords == 0)
            {
                _nCommBufferSize = nDataBufferSpace - Utils.CMPOPENSSL_MAX_HEADER_SIZE;
                return;
            }
            _nCommBufferSize = nTotalRecords * Utils.CMPOPENSSL_MAX_PAYLOAD_SIZE;
        }

        /// <summary>
        /// Once the connect task finishes, the continuation copies the raw buffer size under the
        /// lock. Reading t.Result rethrows a connect failure, so the returned result faults as
        /// well.
        /// </summary>
        public IAsyncResult BeginConnect(AsyncCallback asyncCallback, object state)
        {
            return _asyncChannel.ConnectAsync()
                .ContinueWith(t => {
                    lock(this)
                    {
                        _nCommBufferSize = _asyncChannel.CommunicationBufferSize;
                        return t.Result;
                    }
                })
                .AsAsyncResult(asyncCallback, state, true);
        }

        public void EndConnect(IAsyncResult result)
        {
            AsyncHelper.AwaitMessageLoop(result, true);
        }

        public IAsyncResult BeginDisconnect(AsyncCallback asyncCallback, object state)
        {
            var task = _asyncChannel.DisconnectAsync();
            return task.AsAsyncResult(asyncCallback, state, true);
        }

        public void EndDisconnect(IAsyncResult result)
        {
            AsyncHelper.AwaitMessageLoop(result, true);
        }

        /// <summary>
        /// Send methods accept only a MemoryStream, because they read its buffer directly.
        /// </summary>
        public System.IO.Stream CreateRequestStream()
        {
            return new MemoryStream();
        }

        /// <summary>
        /// Choosing the path depends only on whether a validator is set; a secure request still
        /// needs NodeName and a live connection.
        /// </summary>
        public IAsyncResult BeginSendRequest(AsyncCallback asyncCallback, object state, System.IO.Stream request)
        {
            if (TlsCommunicationValidator != null)
            {
                return BeginSecureSendRequest(asyncCallback, state, request);
            }
            else
            {
                return BeginInternalSendRequest(asyncCallback, state, request);
            }
        }

        public IAsyncResult BeginInternalSendRequest(AsyncCallback asyncCallback, object state, System.IO.Stream request)
        {
            var requestStream = request as MemoryStream;
            if (requestStream == null)
                throw new ArgumentException("'request' must be a stream created by CreateRequestStream()");
            // GetBuffer returns the whole internal array, so Length limits the segment to the
            // bytes written; checked throws if the length exceeds int.MaxValue.
            var sendBuffer = new ArraySegment<byte>(requestStream.GetBuffer(), 0, checked((int)requestStream.Length));
            return new SendRequestAsyncResult(_asyncChannel, asyncCallback, state, sendBuffer, forcePrimaryThread: true);
        }

        internal MemoryStream EndInternalSendRequest(IAsyncResult result)
        {
            var asyncResult = (SendRequestAsyncResult)result;

            if (!result.IsCompleted)
            {
                AsyncHelper.AwaitMessageLoop(asyncResult, false);
            }

            if (asyncResult.OriginalTask.IsFaulted)
            {
                // if the socket operation did timeout/fail/... we might have lost synchronisation with gateway -> reconnect
                if (IsConnected)
                {
                    AsyncHelper.AwaitMessageLoop(_asyncChannel.DisconnectAsync(), false);
                }

                // Wraps the task's AggregateException in another AggregateException.
                throw new AggregateException(asyncResult.OriginalTask.Exception);
            }
            else
            {
                var resultBuffer = asyncResult.OriginalTask.Result;
                // The returned stream shares the array of the response segment rather than copying
                // it.
                return new MemoryStream(resultBuffer.Array, resultBuffer.Offset, resultBuffer.Count);
            }
        }

        #region secure implementation

        /// <summary>
        /// Validates the result under the lock, then waits outside it so other threads can register
        /// requests in the meantime. After completion, under the lock, the request is removed. If
        /// the request at the head of the queue is still registered it is started; otherwise the
        /// channel is marked idle. The error is thrown only after that hand-off, so a failed
        /// request does not stall the ones queued behind it.
        /// </summary>
        protected System.IO.Stream EndSecureSendRequest(IAsyncResult result)
        {
            SecureRequestAsyncResult secureAsyncResult = result as SecureRequestAsyncResult;
            SecureRequestAsyncResult nextSecureAsyncResult = null;
            MemoryStream secureResponse = null;
            ERROR errResult;

            lock (LOCK_SECURE_ASYNC_RESULT)
            {
                if (secureAsyncResult == null || !_htSecureSendRequestAsyncResults.ContainsKey(secureAsyncResult.SecureRequestID))
                    throw new ArgumentException("Invalid IAsyncResult in EndSecureRequest");
            }

            if (!result.IsCompleted)
            {
                AsyncHelper.AwaitMessageLoop(secureAsyncResult, false);
            }

            lock (LOCK_SECURE_ASYNC_RESULT)
            {
                errResult = secureAsyncResult.Result;

                // The last argument makes the buffer publicly visible, and the stream is
                // read-only.
                secureResponse = new MemoryStream(secureAsyncResult.Buffer, 0, secureAsyncResult.Length, false, true);
                _htSecureSendRequestAsyncResults.Remove(secureAsyncResult.SecureRequestID);

                if (_pendingRequestIDs.Count > 0 && _htSecureSendRequestAsyncResults.ContainsKey(_pendingRequestIDs.Peek()))
                {
                    nextSecureAsyncResult = _htSecureSendRequestAsyncResults[_pendingRequestIDs.Dequeue()];
                }
                else
                {
                    _bBusy = false;
                }
                if (nextSecureAsyncResult != null)
                {
                    _bBusy = true;
                    BeginWriteSslStream(nextSecureAsyncResult);
                }
            }
            if (errResult != Online.GwClient.ERROR.ADSERR_NOERR)
                ThrowResultException(errResult);
            return secureResponse;
        }

        /// <summary>
        /// Besides throwing, a router-not-connected error starts disconnecting the whole connection
        /// without waiting for it.
        /// </summary>
        protected void ThrowResultException(ERROR result)
        {
            if (result == Online.GwClient.ERROR.SAGERR_ROUTER_NOT_CONNECTED)
            {
                _connection.BeginDisconnect(null, null);
            }
            Utils.ThrowResultException(result);
        }

        /// <summary>
        /// The first call performs the TLS 1.2 handshake synchronously while holding the lock, with
        /// certificate revocation checking enabled, so concurrent callers block until it finishes.
        /// </summary>
        protected IAsyncResult BeginSecureSendRequest(AsyncCallback asyncOnlineDeviceCallback, object stateOnlineDevice, System.IO.Stream request)
        {
            if (TlsCommunicationValidator == null || String.IsNullOrEmpty(NodeName))
                throw new TlsCommunicationException("No TLS Validator or hostname!");
            if (!IsConnected)
                throw new Online.OnlineManagerException("Channel not connected");

            var requestStream = request as MemoryStream;

            if (requestStream == null)
                throw new ArgumentException("'request' must be a stream created by CreateRequestStream()");

            SecureRequestAsyncResult asyncResult;

            lock (LOCK_SECURE_ASYNC_RESULT)
            {
                if (_sslStream == null)
                {
                    SslProtocols sslProtocol = SslProtocols.Tls12;
                    try
                    {
                        _internalSecureStream = new InternalSecureStream(this);
                        _sslStream = new SslStream(_internalSecureStream, true, ValidateServerCertificate, SelectLocalCertficate);
                        string newTargetCustomName = string.Empty;
                        // A validator implementing ITlsCommunicationValidator2 may supply a
                        // different name for authentication; an empty answer falls back to
                        // NodeName.
                        if (TlsCommunicationValidator is ITlsCommunicationValidator2)
                        {
                            newTargetCustomName = ((ITlsCommunicationValidator2)TlsCommunicationValidator).GetCustomNodeNameForClientAuthentication(NodeName);
                            if (!String.IsNullOrEmpty(newTargetCustomName))
                            {
                                _sslStream.AuthenticateAsClient(newTargetCustomName, null, sslProtocol, true);
                            }
                            else
                            {
                                _sslStream.AuthenticateAsClient(NodeName, null, sslProtocol, true);
                            }
                        }
                        else
                        {
                            _sslStream.AuthenticateAsClient(NodeName, null, sslProtocol, true);
                        }
                        TlsCommunicationValidator.CheckTlsStream(NodeName, _sslStream);
                        _internalSecureStream.ReadEncryptedResponseFinish();
                    }
                    catch (System.Exception tlsException)
                    {
                        // The session is torn down so that the next secure send attempts the
                        // handshake again.
                        _sslStream?.Close();
                        _sslStream = null;
                        _internalSecureStream.Close();

                        // Terminated connections and authentication failures map to an init error,
                        // IO errors to "not supported", and any other non-TLS exception to its own
                        // message; TlsCommunicationException is rethrown unchanged.
                        if (tlsException is Online.DeviceConnectionTerminatedException || tlsException is AuthenticationException)
                            throw new TlsCommunicationException(Resources.ErrTls_FailedToInit);
                        else if (tlsException is IOException)
                            throw new TlsCommunicationException(Resources.ErrTls_NotSupported);
                        else if (!(tlsException is TlsCommunicationException))
                            throw new TlsCommunicationException(tlsException.Message);
                        throw;
                    }
                }

                _uiNextSecureRequestID += 1;
                asyncResult = new SecureRequestAsyncResult(stateOnlineDevice, asyncOnlineDeviceCallback, requestStream, _uiNextSecureRequestID);
                _htSecureSendRequestAsyncResults[_uiNextSecureRequestID] = asyncResult;

                // Only one request passes through the SslStream at a time; queued IDs are started
                // from EndSecureSendRequest.
                if (!_bBusy)
                {
                    _bBusy = true;
                    BeginWriteSslStream(asyncResult);
                }
                else
                {
                    _pendingRequestIDs.Enqueue(_uiNextSecureRequestID);
                }
            }
            return asyncResult;
        }

        /// <summary>
        /// Called with the lock held. Position, not Length, marks the end of the request, so the
        /// caller's write position must sit at the end of its data.
        /// </summary>
        internal void BeginWriteSslStream(SecureRequestAsyncResult secureAsyncResult)
        {
            CurrentSecureRequestID = secureAsyncResult.SecureRequestID;

            byte[] newSecureRequest = new byte[secureAsyncResult.RequestStream.Position];
            Array.Copy(secureAsyncResult.RequestStream.GetBuffer(), newSecureRequest, newSecureRequest.Length);
            _sslStream.BeginWrite(newSecureRequest, 0, newSecureRequest.Length, TlsDataWrittenCallback, secureAsyncResult);
        }


        /// <summary>
        /// Once the SslStream has encrypted the request, the encrypted bytes collected by the
        /// internal stream are sent as a plain gateway request tagged with the request ID. The
        /// reply arrives in EncryptedSendRequestCallback. On any failure the request completes with
        /// TLSERR_OPENSSL and an empty buffer, and the caller's callback runs directly here.
        /// </summary>
        internal void TlsDataWrittenCallback(IAsyncResult lazyAsyncResult)
        {
            if (lazyAsyncResult != null && lazyAsyncResult.IsCompleted)
            {
                SecureRequestAsyncResult secureAsyncResult = (SecureRequestAsyncResult)(lazyAsyncResult.AsyncState);
                try
                {
                    _sslStream.EndWrite(lazyAsyncResult);

                    System.IO.Stream encryptedSendStream = _internalSecureStream.CreateEncryptedSendStream(secureAsyncResult.SecureRequestID);
                    secureAsyncResult.InternalRequestAsyncResult = BeginInternalSendRequest(EncryptedSendRequestCallback, secureAsyncResult, encryptedSendStream) as SendRequestAsyncResult;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                    secureAsyncResult.SetResult(0, new byte[0], Online.GwClient.ERROR.TLSERR_OPENSSL, true);
                    secureAsyncResult.SetWaitHandle();
                    _bBusy = false;
                    if (secureAsyncResult.Callback != null)
                    {
                        // Uses the execution-context environment to invoke the callback when one
                        // exists; otherwise the callback is called on the current thread.
                        if (APEnvironment.EnvironmentForExecutionContextOrNull != null)
                            APEnvironment.EnvironmentForExecutionContextOrNull.InvokeCallback(secureAsyncResult.Callback, new object[] { secureAsyncResult }, true);
                        else
                            secureAsyncResult.Callback(secureAsyncResult);
                    }
                }
            }
        }

        /// <summary>
        /// Decrypts the gateway reply into a buffer of the raw transport size. A single TLS block
        /// takes one Read. For multiple blocks, chunks of up to 16384 bytes are read until
        /// ServiceLength is reached or the stream ends. For example, with a 40000-byte buffer and
        /// 32768 bytes already read, the next chunk shrinks to 7232. On failure, the bytes read so
        /// far are kept and TLSERR_OPENSSL is set.
        /// </summary>
        internal void EncryptedSendRequestCallback(IAsyncResult result)
        {
            if (result is SendRequestAsyncResult && result.IsCompleted)
            {
                int nLength = 0;
                byte[] resultData = new byte[RawCommunicationBufferSize];

                SecureRequestAsyncResult secureAsyncResult = (SecureRequestAsyncResult)(result.AsyncState);
                CryptHeader cryptHeader = null;

                try
                {
                    cryptHeader = _internalSecureStream.ReadEncryptedResponseStart(result);

                    if (cryptHeader.TlsBlockCount == 1)
                    {
                        nLength = _sslStream.Read(resultData, 0, resultData.Length);
                    }
                    else
                    {
                        while (nLength < cryptHeader.ServiceLength)
                        {
                            int length = Utils.CMPOPENSSL_MAX_RECORD_SIZE;
                            if (nLength + Utils.CMPOPENSSL_MAX_RECORD_SIZE > resultData.Length)
                            {
                                length = resultData.Length - nLength;
                            }

                            int read = _sslStream.Read(resultData, nLength, length);
                            if (read == 0)
                            {
                                break;
                            }
                            nLength += read;
                        }
                    }
                    _internalSecureStream.ReadEncryptedResponseFinish();
                    secureAsyncResult.SetResult(nLength, resultData, Online.GwClient.ERROR.ADSERR_NOERR, true);
                    secureAsyncResult.SetWaitHandle();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                    secureAsyncResult.SetResult(nLength, resultData, Online.GwClient.ERROR.TLSERR_OPENSSL, true);
                    secureAsyncResult.SetWaitHandle();
                    _bBusy = false;
                }
                finally
                {
                    // The caller's callback runs whenever one was given, whatever its state; without
                    // one the caller must wait on the result itself.
                    if (secureAsyncResult.Callback != null)
                    {
                        if (APEnvironment.EnvironmentForExecutionContextOrNull != null)
                        {
                            APEnvironment.EnvironmentForExecutionContextOrNull.InvokeCallback(secureAsyncResult.Callback, new object[] { secureAsyncResult }, true);
                        }
                        else
                        {
                            secureAsyncResult.Callback(secureAsyncResult);
                        }

                    }
                }
            }
        }

        #endregion secure implementation

        /// <summary>
        /// Dispatches on the result type; any result that is not secure is cast to
        /// SendRequestAsyncResult, so a foreign IAsyncResult throws InvalidCastException.
        /// </summary>
        public System.IO.Stream EndSendRequest(IAsyncResult result)
        {
            if (result is SecureRequestAsyncResult)
                return EndSecureSendRequest(result);
            else
                return EndInternalSendRequest(result);
        }

        /// <summary>
        /// Requires a live connection; the capacity is only a starting size, since a MemoryStream
        /// grows as needed.
        /// </summary>
        public System.IO.Stream CreateSecureRequestStream()
        {
            if (!IsConnected)
                throw new Online.OnlineManagerException("Channel not connected");
            // Set initial byte buffer size for stream
            return new System.IO.MemoryStream(RawCommunicationBufferSize);
        }

        #region Callbacks
        /// <summary>
        /// Certificate decisions go to the validator with NodeName, even when a custom
        /// authentication name was used.
        /// </summary>
        private bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return TlsCommunicationValidator.ValidateServerCert(NodeName, certificate, chain, sslPolicyErrors);
        }

        private X509Certificate SelectLocalCertficate(object sender, string stServerName, X509CertificateCollection localCertificates, X509Certificate remoteCertificate, string[] acceptableIssuers)
        {
            return TlsCommunicationValidator.SelectCertForClientAuthentication(stServerName, localCertificates, remoteCertificate, acceptableIssuers);
        }
        #endregion Callbacks

        /// <summary>
        /// Reports no progress, with a total of -1.
        /// </summary>
        public void GetRequestStatus(IAsyncResult result, out int nStatus, out byte byScalingFactor, out int nItemsComplete, out int nTotalItems)
        {
            nStatus = 0;
            byScalingFactor = 0;
            nItemsComplete = 0;
            nTotalItems = -1;
        }

        /// <summary>
        /// Same as BeginInternalSendRequest but without forcing the primary thread; it always sends
        /// in plain form, bypassing TLS.
        /// </summary>
        public IAsyncResult BeginThreadedSendRequest(AsyncCallback asyncCallback, object state, Stream request)
        {
            var requestStream = request as MemoryStream;
            if (requestStream == null)
                throw new ArgumentException("'request' must be a stream created by CreateRequestStream()");
            var sendBuffer = new ArraySegment<byte>(requestStream.GetBuffer(), 0, checked((int)requestStream.Length));
            return new SendRequestAsyncResult(_asyncChannel, asyncCallback, state, sendBuffer, forcePrimaryThread: false);
        }

        /// <summary>
        /// Waits with a timeout on the underlying task instead of pumping the message loop. A
        /// secure request that has not yet reached the transport, because it is queued or still
        /// being written, is waited on through its wait handle. Otherwise the wait covers only the
        /// gateway transport, and EndSendRequest then waits for decryption. A timeout throws
        /// RTSERR_TIMEOUT through Utils, so the connection is not disconnected, and a faulted task
        /// makes Wait throw AggregateException.
        /// </summary>
        public Stream EndSendRequestWithoutActiveWait(IAsyncResult result, int nTimeoutSeconds)
        {
            var timeout = TimeSpan.FromSeconds(nTimeoutSeconds);
            Task<ArraySegment<byte>> task;
            SendRequestAsyncResult asyncResult = result as SendRequestAsyncResult;
            if (asyncResult != null)
                task = asyncResult.OriginalTask;
            else
            {
                SecureRequestAsyncResult secureResult = result as SecureRequestAsyncResult;
                if (secureResult != null)
                {
                    if (secureResult.InternalRequestAsyncResult == null)
                    {
                        if (!secureResult.AsyncWaitHandle.WaitOne(timeout))
                            Utils.ThrowResultException(ERROR.RTSERR_TIMEOUT);
                        return EndSendRequest(result);
                    }
                    task = secureResult.InternalRequestAsyncResult.OriginalTask;
                }
                else
                    throw new ArgumentException(string.Format("Invalid async result {0}", result), nameof(result));
            }
            if (!task.Wait(timeout))
                Utils.ThrowResultException(ERROR.RTSERR_TIMEOUT);
            return EndSendRequest(result);
        }
    }
}
