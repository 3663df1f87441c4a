/*
 * GetAwaiter lets this task-wrapping IAsyncResult be awaited directly and yield a TResult.
 */
using System;
using System.Runtime.CompilerServices;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    internal interface IAwaitableAsyncResult<TResult> : ITaskWrappingAsyncResult, IAsyncResult, IDisposable
    {
        TaskAwaiter<TResult> GetAwaiter();
    }
}
