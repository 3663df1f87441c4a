/*
 * IAsyncResult whose completion comes from a result field fixed at construction to Error.Failed;
 * IsCompleted is true whenever that stored result differs from Error.Pending.
 */
using System;
using System.Threading;

namespace FenveZa.ElreVia.Comms.Gateway
{
    internal class ConnectAsyncResult : IAsyncResult
    {
        private readonly object _state;
        private ManualResetEvent _waitHandle;
        private readonly Error _nResult;

        internal ConnectAsyncResult(object state)
        {
            this._state = state;
            this._nResult = Error.Failed;
        }

        public object AsyncState
        {
            get { return this._state; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                // The event is made on first request under a lock on this instance and starts
                // signalled if IsCompleted is already true; later calls share that one handle.
                lock (this)
                {
                    return this._waitHandle ?? (this._waitHandle = new ManualResetEvent(this.IsCompleted));
                }
            }
        }

        public bool CompletedSynchronously { get; set; }

        public bool IsCompleted
        {
            get { return this._nResult != Error.Pending; }
        }
    }
}
