/*
 * IAsyncResult for a disconnect that finishes during the call: it returns the caller's state,
 * reports completed and completed synchronously, and throws InvalidOperationException if a caller
 * asks for a wait handle.
 */
using System;
using System.Threading;

namespace FenveZa.ElreVia.Comms.Gateway
{
    internal class DisconnectAsyncResult : IAsyncResult
    {
        private readonly object _state;

        internal DisconnectAsyncResult(object state)
        {
            this._state = state;
        }


        public object AsyncState
        {
            get { return this._state; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get { throw new InvalidOperationException("Operation completed synchronously"); }
        }

        public bool CompletedSynchronously
        {
            get { return true; }
        }

        public bool IsCompleted
        {
            get { return true; }
        }
    }
}
