namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// An IAsyncResult that callers mark as done later; until SetCompleted it reports not
    /// completed.
    /// </summary>
    internal class CompletedAsyncResult : IAsyncResult
    {
        #region IPromise
        public object AsyncState { get; }
        public WaitHandle AsyncWaitHandle => ((IAsyncResult)Task.CompletedTask).AsyncWaitHandle;
        /// <remarks>True if the asynchronous operation completed synchronously.
        /// In other words, prior to returning from the asynchronous call.</remarks>
        public bool CompletedSynchronously => IsCompleted;
        public bool IsCompleted { get; private set; }
        #endregion

        public CompletedAsyncResult(object asyncState)
        {
            AsyncState = asyncState;
        }
        internal void SetCompleted(AsyncCallback callback)
        {
            IsCompleted = true;
            // Completion is set before the callback runs, so the callback sees IsCompleted as
            // true; a null callback throws after the flag is set.
            callback(this);
        }
    }
}
