/*
 * GetAwaiter makes this task-wrapping IAsyncResult directly awaitable, with no result value.
 */
using System;
using System.Runtime.CompilerServices;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    internal interface IAwaitableAsyncResult : ITaskWrappingAsyncResult, IAsyncResult, IDisposable
    {
        TaskAwaiter GetAwaiter();
    }
}
