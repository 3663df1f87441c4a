/*
 * Tracks one asynchronous device enumeration: it holds the per-device callback, the completion
 * AsyncCallback and the caller's state, plus completion flags that can be set later. Every
 * accessor locks on this instance, so flag writes and wait-handle creation are serialized. The
 * wait handle is created lazily and kept in step with IsCompleted from both sides, so a waiter
 * cannot miss completion.
 */
using System;
using System.Threading;
using _3S.ElreVia.Core.Online;

namespace FenveZa.ElreVia.Comms.Gateway
{
    internal class EnumDevicesAsyncResult : IAsyncResult
    {
        private readonly object _state;

        private readonly EnumDevicesCallback _deviceCallback;
        private readonly AsyncCallback _asyncCallback;

        private bool _bComplete;
        private bool _bCompletedSynchronously;

        private ManualResetEvent _waitHandle;


        internal EnumDevicesAsyncResult(EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            this._deviceCallback = deviceCallback;
            this._asyncCallback = asyncCallback;
            this._state = state;
        }

        public object AsyncState
        {
            get
            {
                lock (this)
                {
                    return this._state;
                }
            }
        }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                lock (this)
                {
                    // A handle created after completion starts signalled; one created before
                    // completion is set later by the IsCompleted setter.
                    return this._waitHandle ?? (this._waitHandle = new ManualResetEvent(this.IsCompleted));
                }
            }
        }

        public bool CompletedSynchronously
        {
            get
            {
                lock (this)
                {
                    return this._bCompletedSynchronously;
                }
            }
            set
            {
                lock (this)
                {
                    this._bCompletedSynchronously = value;
                }
            }
        }

        public bool IsCompleted
        {
            get
            {
                lock (this)
                {
                    return this._bComplete;
                }
            }
            set
            {
                lock (this)
                {
                    this._bComplete = value;
                    // Only a true value signals, and only if a handle was already requested;
                    // otherwise the getter's initial state covers it. Setting false does not reset
                    // a handle that is already set.
                    if (value && this._waitHandle != null)
                    {
                        this._waitHandle.Set();
                    }
                }
            }
        }

        internal EnumDevicesCallback DeviceCallback
        {
            get
            {
                lock (this)
                {
                    return this._deviceCallback;
                }
            }
        }

        internal AsyncCallback AsyncCallback
        {
            get
            {
                lock (this)
                {
                    return this._asyncCallback;
                }
            }
        }
    }
}
