using System;
using System.IO;
using System.Threading;
using _3S.ElreVia.Core.Online.GwClient;

namespace ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway
{
    /// <summary>
    /// One request sent over the TLS session of a gateway channel: the plain request, the gateway
    /// request that carries its ciphertext, and the decrypted answer once it has arrived.
    /// </summary>
    internal class SecureRequestAsyncResult : IAsyncResult
    {
        private readonly ManualResetEvent _done = new ManualResetEvent(false);

        public SecureRequestAsyncResult(object state, AsyncCallback callback, MemoryStream requestStream, uint secureRequestID)
        {
            AsyncState = state;
            Callback = callback;
            RequestStream = requestStream;
            SecureRequestID = secureRequestID;
        }

        public object AsyncState { get; }

        public AsyncCallback Callback { get; }

        public MemoryStream RequestStream { get; }

        public uint SecureRequestID { get; }

        /// <summary>The gateway request that carries this request's ciphertext.</summary>
        internal SendRequestAsyncResult InternalRequestAsyncResult { get; set; }

        public int Length { get; private set; }

        public byte[] Buffer { get; private set; }

        public ERROR Result { get; private set; }

        public bool IsCompleted { get; private set; }

        public WaitHandle AsyncWaitHandle => _done;

        public bool CompletedSynchronously => false;

        public void SetResult(int length, byte[] buffer, ERROR result, bool completed)
        {
            Length = length;
            Buffer = buffer;
            Result = result;
            IsCompleted = completed;
        }

        public void SetWaitHandle()
        {
            _done.Set();
        }
    }
}
