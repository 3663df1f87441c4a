/*
 * Wraps a Task as an IAsyncResult that carries a caller's state object and an optional
 * AsyncCallback, so task-based code can serve Begin/End style callers and can still be awaited.
 * The base class stores the callback, the state and the thread flag, and every IAsyncResult member
 * reads through to the wrapped task. A subclass constructor supplies that task once through
 * RegisterOriginalTask. When a callback is given, RegisterOriginalTask chains it as a continuation
 * through AsyncHelper.ContinueWith, on the primary thread scheduler or on the default one. The two
 * SimpleAsyncResult classes are the concrete wrappers for tasks with and without a result.
 */
namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    using System;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using Base;
    using Properties;
    using Services;

    internal abstract class AbstractAsyncResultBase<TTask> : ITaskWrappingAsyncResult where TTask: Task
    {
        /// <summary>
        /// Null means no callback, and RegisterOriginalTask then adds no continuation.
        /// </summary>
        protected readonly AsyncCallback AsyncCallback;
        /// <summary>
        /// True runs the callback through AsyncHelper.PrimaryThreadScheduler instead of
        /// TaskScheduler.Default.
        /// </summary>
        protected readonly bool ForcePrimaryThread;

        #region IPromise
        protected internal TTask OriginalTask { get; protected set; }
        public object AsyncState { get; }
        /// <summary>
        /// These members dereference OriginalTask, so they throw NullReferenceException if read
        /// before RegisterOriginalTask has run.
        /// </summary>
        public WaitHandle AsyncWaitHandle => ((IAsyncResult)OriginalTask).AsyncWaitHandle;
        public bool CompletedSynchronously => ((IAsyncResult)OriginalTask).CompletedSynchronously;
        public bool IsCompleted => OriginalTask.IsCompleted;
        /// <summary>
        /// The untyped view lets AsyncHelper.CheckAsyncResultAndThrowExceptionIf unwrap the wrapper
        /// and read the task's exception.
        /// </summary>
        Task ITaskWrappingAsyncResult.OriginalTask => OriginalTask;
        #endregion

        protected AbstractAsyncResultBase(AsyncCallback asyncCallback, object state, bool forcePrimaryThread)
        {
            AsyncCallback = asyncCallback;
            ForcePrimaryThread = forcePrimaryThread;
            AsyncState = state;
        }

        /// <summary>
        /// Hands the wrapper, not the task, to the callback so that it sees AsyncState. The
        /// continuation is registered without options, so it runs whether the task succeeded,
        /// faulted or was cancelled.
        /// </summary>
        protected void ContinuationAction(TTask t)
        {
            AsyncCallback(this);
        }

        public void Dispose()
        {
            OriginalTask?.Dispose();
        }
    }

    internal abstract class AbstractAsyncResult<TResult>
        : AbstractAsyncResultBase<Task<TResult>>, IAwaitableAsyncResult<TResult>
    {
        #region ctor
        protected AbstractAsyncResult(AsyncCallback asyncCallback, object state, bool forcePrimaryThread)
            : base(asyncCallback, state, forcePrimaryThread)
        {
        }

        /// <summary>
        /// OriginalTask is set before the continuation is chained because a task that is already
        /// complete may run the callback at once, and the callback reads its state through this
        /// wrapper.
        /// </summary>
        protected void RegisterOriginalTask(Task<TResult> originalTask)
        {
            Trace.Assert(OriginalTask == null); // set-once check
            Trace.Assert(originalTask != null); // almost redundant check

            OriginalTask = originalTask;

            if (AsyncCallback != null)
            {
                OriginalTask.ContinueWith(ContinuationAction, ForcePrimaryThread);
            }
        }
        #endregion

        /// <summary>
        /// Lets callers await the wrapper; the result or exception comes from the wrapped task.
        /// </summary>
        public TaskAwaiter<TResult> GetAwaiter()
        {
            return OriginalTask.GetAwaiter();
        }
    }

    internal abstract class AbstractAsyncResult
        : AbstractAsyncResultBase<Task>, IAwaitableAsyncResult
    {
        #region ctor
        protected AbstractAsyncResult(AsyncCallback asyncCallback, object state, bool forcePrimaryThread)
            : base(asyncCallback, state, forcePrimaryThread)
        {
        }

        protected void RegisterOriginalTask(Task originalTask)
        {
            Trace.Assert(OriginalTask == null); // set-once check
            Trace.Assert(originalTask != null); // almost redundant check

            OriginalTask = originalTask;

            if (AsyncCallback != null)
            {
                OriginalTask.ContinueWith(ContinuationAction, ForcePrimaryThread);
            }
        }

        public TaskAwaiter GetAwaiter()
        {
            return OriginalTask.GetAwaiter();
        }

        #endregion
    }

    /// <summary>
    /// Simple wrapper for an arbitrary result value.
    /// Just needed to supply this with a callback and a state.
    /// </summary>
    /// <remarks>Deprecated. Use directly TaskCompletionSource and its getter/setter.
    /// Source code: https://referencesource.microsoft.com/#mscorlib/system/threading/tasks/taskcompletionsource.cs,
    /// https://referencesource.microsoft.com/#mscorlib/system/threading/tasks/future.cs,f48b96595918a153,references
    /// </remarks>
    internal class SimpleAsyncResult<TResult> : AbstractAsyncResult<TResult>
    {
        public SimpleAsyncResult(Task<TResult> originalTask, AsyncCallback asyncCallback, object state, bool forcePrimaryThread)
            : base(asyncCallback, state, forcePrimaryThread)
        {
            // The explicit check makes a null task end in ArgumentNullException rather than rely
            // on the assertion in RegisterOriginalTask.
            if (originalTask == null) { throw new ArgumentNullException(nameof(originalTask)); }
            RegisterOriginalTask(originalTask);
        }
    }

    /// <summary>
    /// SimpleAsyncResult for functions returning void.
    /// </summary>
    internal class SimpleAsyncResult: AbstractAsyncResult
    {
        /// <summary>
        /// Counterpart for tasks without a result; the null check and registration work as in the
        /// generic class.
        /// </summary>
        public SimpleAsyncResult(Task originalTask, AsyncCallback asyncCallback, object state, bool forcePrimaryThread)
            : base(asyncCallback, state, forcePrimaryThread)
        {
            if (originalTask == null) { throw new ArgumentNullException(nameof(originalTask)); }
            RegisterOriginalTask(originalTask);
        }
    }
}
