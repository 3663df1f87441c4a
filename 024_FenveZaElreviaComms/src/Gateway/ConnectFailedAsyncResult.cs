/*
 * IAsyncResult for a connect attempt that failed at once: it keeps the caller's state and reports
 * completed and completed synchronously.
 */
using System;
using System.Threading;

namespace FenveZa.ElreVia.Comms.Gateway
{
    internal class ConnectFailedAsyncResult : IAsyncResult
    {
        private readonly object _state;

        internal ConnectFailedAsyncResult(object state)
        {
            this._state = state;
        }

        public object AsyncState
        {
            get { return this._state; }
        }

        public bool CompletedSynchronously
        {
            get { return true; }
        }

        public WaitHandle AsyncWaitHandle
        {
            // Each read creates a new, already signalled event, so waiting on it never blocks and
            // handles are not shared between reads.
            get { return new ManualResetEvent(true); }
        }

        public bool IsCompleted
        {
            get { return true; }
        }
    }
}
