/*
 * Tracks one tunnelled frame request as an IAsyncResult. It holds the request, the caller's state
 * and the callback, and carries the response and status once they are stored. The completion and
 * synchronous flags are guarded by locking the instance. The wait handle is created only when
 * first requested, already signalled if the request has completed by then.
 */
using System;
using System.Threading;
using FenveZa.CommsServer;

namespace FenveZa.ElreVia.Comms.Gateway
{
    internal class TunnelFrameAsyncResult : IAsyncResult
    {
        private readonly object _state;
        private bool _bComplete;
        private bool _bCompletedSynchronously;
        private ManualResetEvent _waitHandle;
        private readonly AsyncCallback _asyncCallback;
        private readonly TunnelFrameRequest _request;

        internal TunnelFrameAsyncResult(AsyncCallback asyncCallback, object state, TunnelFrameRequest request)
        {
            _asyncCallback = asyncCallback;
            _state = state;
            _request = request;
        }

        #region IAsyncResult Members

        public object AsyncState
        {
            get 
            {
                return _state;
            }
        }

        public WaitHandle AsyncWaitHandle
        {
            get 
            {
                lock (this)
                {
                    // The event is created lazily in the current completion state; setting
                    // IsCompleted later signals an event that already exists.
                    return _waitHandle ?? (_waitHandle = new ManualResetEvent(IsCompleted));                    
                }
            }
        }

        public bool CompletedSynchronously
        {
            get 
            {
                lock (this)
                {
                    return _bCompletedSynchronously;
                }                
            }
            set 
            {
                lock (this)
                {
                    _bCompletedSynchronously = value;
                }                                
            }
        }

        /// <summary>
        /// Setting true signals the wait handle if one exists. Setting false does not reset an
        /// already signalled handle.
        /// </summary>
        public bool IsCompleted
        {
            get 
            {
                lock (this)
                {
                    return _bComplete;
                }                
            }
            set
            {
                lock (this)
                {
                    _bComplete = value;
                    if (value && _waitHandle != null)
                    {
                        _waitHandle.Set();
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Unlike the flags, Response and Status are plain auto-properties without locking.
        /// </summary>
        internal int[] Response { get; set; }

        /// <summary>
        /// The callback is only stored here; this class never invokes it.
        /// </summary>
        internal AsyncCallback AsyncCallback
        {
            get { return _asyncCallback; }
        }

        internal T_RESPONSE_STATUS Status { get; set; }

        internal TunnelFrameRequest Request
        {
            get { return _request; }
        }
    }
}
