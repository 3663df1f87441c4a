/*
 * Provides an IAsyncResult that is already finished when built. It reports synchronous completion,
 * returns the caller's state, and each wait handle it gives out is already signalled.
 */
using System;
using System.Threading;

namespace FenveZa.Devices.Editors.Models
{
    class ConnectFailedAsyncRes : IAsyncResult
    {
        internal ConnectFailedAsyncRes(object state)
        {
            AsyncState = state;
        }

        #region IAsyncResult Members

        public object AsyncState { get; }

        public bool CompletedSynchronously => true;

        public WaitHandle AsyncWaitHandle => new ManualResetEvent(true);

        public bool IsCompleted => true;

        #endregion
        
    }
}
