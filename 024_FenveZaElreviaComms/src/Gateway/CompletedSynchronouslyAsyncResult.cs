/*
 * IAsyncResult for an operation that has already finished on the caller's thread: it only carries
 * the caller's state object and always reports completed and completed synchronously.
 */
using System;
using System.Threading;

namespace FenveZa.ElreVia.Comms.Gateway
{
    internal class CompletedSynchronouslyAsyncResult : IAsyncResult
    {
        private readonly object _state;

        internal CompletedSynchronouslyAsyncResult(object state)
        {
            this._state = state;
        }

        public object AsyncState
        {
            get { return this._state; }
        }

        public WaitHandle AsyncWaitHandle
        {
            // No wait handle exists, so callers must read IsCompleted or CompletedSynchronously
            // instead of waiting; asking for a handle throws.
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
