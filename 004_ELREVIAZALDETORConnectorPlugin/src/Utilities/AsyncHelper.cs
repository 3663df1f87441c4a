namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    using System;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Online.GwClient;
    using Base;
    using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;
    using ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway;
    using Properties;
    using _3S.ElreVia.PInvoke;

    /// <summary>
    /// Blocks the calling thread until asynchronous work finishes while still pumping window
    /// messages, and turns failures into exceptions.
    /// </summary>
    public static class AsyncHelper
    {
        internal static readonly IMessageLoopAwaiter DefaultInstance = new MessageLoopAwaiterImpl();

        private sealed class MessageLoopAwaiterImpl: IMessageLoopAwaiter
        {
            void IMessageLoopAwaiter.AwaitMessageLoop(Task task, IProgressCallback progress, CancellationTokenSource tokenSource, bool bThrowException)
            {
                AsyncHelper.AwaitMessageLoop(task, progress, tokenSource, bThrowException);
            }

            TResult IMessageLoopAwaiter.AwaitMessageLoop<TResult>(Task<TResult> task, IProgressCallback progress, CancellationTokenSource tokenSource)
            {
                return AsyncHelper.AwaitMessageLoop(task, progress, tokenSource);
            }
        }

        /// <summary>
        /// Get the TaskScheduler from the primary thread (thread with SynchronizationContext.Current != null).
        /// Do not forget to call this method from the primary thread.
        /// </summary>
        /// <returns></returns>
        private static TaskScheduler FindPrimaryScheduler()
        {
            TaskScheduler result = TaskScheduler.Default; // Fallback
            // Runs on the primary thread so the scheduler is bound to its synchronization context;
            // the default scheduler is kept where that thread has none.
            SyncCtx.InvokeInPrimaryThread(delegate { if (SynchronizationContext.Current != null) result = TaskScheduler.FromCurrentSynchronizationContext(); });
            return result;
        }

        internal static bool IsCLI { get; set; }

        private static readonly Action DoNothingReally = delegate { };

        /// <summary>
        /// Currently an empty action, so the extra pumping points in the wait loops do nothing.
        /// </summary>
        internal static readonly Action DoEvents = DoNothingReally;
        
        /// <summary>
        /// Task schedulers for: primary thread.
        /// </summary>
        internal static readonly TaskScheduler PrimaryThreadScheduler = FindPrimaryScheduler();

        /// <summary>
        /// Checks if synchronization context is an WindowsFormsSynchronizationContext (normal case) or a System.Windows.Threading.DispatcherSynchronizationContext (von under WPF)
        /// </summary>
        internal static bool HaveMessageLoop
        {
            get
            {
                var sc = SynchronizationContext.Current;
                // The WPF context is matched by type name, which avoids a reference to the WPF
                // assembly.
                return (sc is WindowsFormsSynchronizationContext) || 
                       sc?.GetType().Name == "DispatcherSynchronizationContext";
            }
        }

        /// <param name="token">This token is accepted only for "do not wait when task is canceled or failed"</param>        
        private static void WaitMessageOrPoll(Task task, CancellationToken token)
        {
            if (HaveMessageLoop)
            {
                // Blocks until a window message arrives, so task completion alone does not wake
                // this loop; TriggerMessageLoop posts a message to wake it.
                User32.WaitMessage();
            }
            else
            {
                // Without a message loop it polls every 10 ms; the token only cuts the wait short
                // and never throws out of this loop on its own, nor does a failed task: its
                // exception is thrown unwrapped once the loop has ended.
                WaitHandle.WaitAny(new[] { ((IAsyncResult)task).AsyncWaitHandle, token.WaitHandle }, 10);
            }
        }

        public static void AwaitMessageLoop(
            this Task task,
            IProgressCallback progress = null,
            CancellationTokenSource tokenSource = null,
            bool bThrowException = true
        )
        {
            // Aborting through the progress callback only works when there is a source to cancel,
            // so the pair is required together.
            if (progress != null && tokenSource == null)
            {
                throw new ArgumentNullException(nameof(tokenSource));
            }

            DoEvents();
            while (!task.IsCompleted)
            {
                WaitMessageOrPoll(
                    task,
                    tokenSource?.Token ?? CancellationToken.None
                );
                DoEvents();
                if (progress != null && progress.Aborting)
                {
                    // Cancellation is only requested here; the loop keeps waiting until the task
                    // itself completes.
                    tokenSource?.Cancel();
                }
            }

            CheckAsyncResultAndThrowExceptionIf(task, bThrowException);
        }

        public static TResult AwaitMessageLoop<TResult>(
            this Task<TResult> task,
            IProgressCallback progress = null,
            CancellationTokenSource tokenSource = null
        )
        {
            // Waits with bThrowException left true, so Result is read only after any failure has
            // already been thrown.
            AwaitMessageLoop((Task)task, progress, tokenSource);
            return task.Result;
        }

        public static void AwaitMessageLoop(this Task task, bool bThrowException)
        {
            AwaitMessageLoop(task, null, null, bThrowException);
        }

        /// <remarks>All tasks after awaiting are run in the primary thread, so after awaiting is
        /// save to call ELREVIA (that is: calls should be queued only locally in the primary thread)</remarks>
        internal static void AwaitMessageLoop(this IAsyncResult asyncResult, bool bThrowException = true)
        {
            DoEvents();
            while (!asyncResult.IsCompleted)
            {
                DoEvents();
                if (HaveMessageLoop)
                {
                    User32.WaitMessage();
                }
                else
                {
                    // Polls the wait handle in 10 ms steps when there is no message loop to block
                    // on.
                    asyncResult.AsyncWaitHandle.WaitOne(10);
                }
            }
            CheckAsyncResultAndThrowExceptionIf(asyncResult, bThrowException);
        }

        private static void CheckAsyncResultAndThrowExceptionIf(IAsyncResult asyncResult, bool bThrowException)
        {
            if (!bThrowException)
            {
                return;
            }

            if (!asyncResult.IsCompleted)
            {
                throw new InvalidOperationException("Async Result must be completed!");
            }

            // Unwraps the wrapper so exceptions are taken from the task it holds.
            if (asyncResult is ITaskWrappingAsyncResult)
            {
                asyncResult = ((ITaskWrappingAsyncResult)asyncResult).OriginalTask;
            }

            // Sync caller
            if (asyncResult is Task)
            {
                var task = (Task)asyncResult;
                if (task.Exception == null) { return; }

                var ae = task.Exception.Flatten();
                if (ae.InnerExceptions.Count == 1)
                {
                    // A single inner exception is rethrown with its original stack trace instead
                    // of inside an AggregateException.
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ae.InnerExceptions[0]).Throw();
                }

                throw ae;
            }

            // Async caller
            if (asyncResult is SecureRequestAsyncResult)
            {
                var gwCli = (SecureRequestAsyncResult)asyncResult;
                if (gwCli.Result != ERROR.Ok)
                {
                    Utils.ThrowResultException(gwCli.Result);
                }
                return;
            }

            // Only tasks, wrappers around tasks, and gateway results are understood; any other
            // IAsyncResult type is an error.
            throw new InvalidOperationException(string.Format("Invalid type {0} for CheckAsyncResultAndThrowException!", asyncResult.GetType()));
        }

        public static void ThrowIfCancelled(this IProgressCallback progress)
        {
            if (progress != null && progress.Aborting)
            {
                throw new OperationCanceledException();
            }
        }

        /// <summary>
        /// Force triggering of MessageLoop
        /// </summary>
        public static void TriggerMessageLoop()
        {
            // Posts an empty call to the primary thread so that a thread blocked in WaitMessage
            // wakes up and checks its task again.
            APEnvironment.Engine.InvokeInPrimaryThread(DoNothingReally, Array.Empty<object>(), true);
        }

        public static void ThrowIfExceptionOccured(this Task task, string stAction)
        {
            // Errors may contain actual errors and fault messages
            if (task.Exception != null)
            {
                // HandleAsZALDETORException throws for every inner exception, so the first one ends
                // Handle and is thrown wrapped or as is.
                task.Exception.Handle(ex2 => HandleAsZALDETORException(stAction, ex2));
            }
        }

        /// <summary>
        /// Handle message thrown with Task.from..Sync and do specific handling of ZALDETORExceptions.
        /// ZALDETORExceptions should always be caught to be notified that no more status messages need to be display.
        /// </summary>
        /// <param name="ex"></param>
        /// <returns>true if accepted ZALDETOR exception</returns>
        public static bool HandleAsZALDETORException(string stAction, Exception ex)
        {
            if (ex is ZALDETORNotFoundException)
            {
                throw new Services.ZALDETORException(stAction, Resources.HttpNotFound, ex.Message, ex);
            }
            else if (ex is ZALDETORBadRequestException)
            {
                throw new Services.ZALDETORException(stAction, Resources.HttpBadRequest, ex.Message, ex);
            }
            else if (ex is ZALDETORUnexpectedErrorException)
            {
                throw new Services.ZALDETORException(stAction, Resources.InternalError, ex.Message, ex);
            }
            else if (ex is ZALDETORUserCanceledException)
            {
                // User cancellation is rethrown unchanged so it is not reported as an error.
                throw ex;
            }
            else if (ex is WebException)
            {
                var message = new System.Text.StringBuilder(ex.Message);
                message.TryAppendResponseBody(ex);
                message.RemoveNewLines();
                throw new Services.ZALDETORException(stAction, message.ToString(), ex);
            }

            // Fallback for unspecified errors
            throw new Services.ZALDETORException(stAction, null, ex.Message, ex);
        }

        internal static Task ContinueWith<TResult>(
            this Task<TResult> task,
            Action<Task<TResult>> continuationAction,
            bool forceOnPrimaryThread
            )
        {
            // Continuations forced onto the primary thread run on PrimaryThreadScheduler;
            // otherwise they run on the thread pool.
            var taskScheduler = forceOnPrimaryThread ? PrimaryThreadScheduler : TaskScheduler.Default;
            return task.ContinueWith(continuationAction, taskScheduler);
        }

        internal static Task ContinueWith(
            this Task task,
            Action<Task> continuationAction,
            bool forceOnPrimaryThread
        )
        {
            var taskScheduler = forceOnPrimaryThread ? PrimaryThreadScheduler : TaskScheduler.Default;
            return task.ContinueWith(continuationAction, taskScheduler);
        }

        internal static IAsyncResult AsAsyncResult<T>(
            this Task<T> task, AsyncCallback callback, object state, bool forcePrimaryThread
            )
        {
            // The task itself already serves as the IAsyncResult when it carries the same state
            // and no callback is needed.
            if (state == task.AsyncState && callback == null)
            {
                return task;
            }
            return new SimpleAsyncResult<T>(task, callback, state, forcePrimaryThread);
        }

        public static IAsyncResult AsAsyncResult(
            this Task task, AsyncCallback callback, object state, bool forcePrimaryThread
        )
        {
            if (state == task.AsyncState && callback == null)
            {
                return task;
            }
            return new SimpleAsyncResult(task, callback, state, forcePrimaryThread);
        }
    }
}
