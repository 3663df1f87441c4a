/*
 * Disposable IAsyncResult that also exposes the Task it wraps.
 */
using System;
using System.Threading.Tasks;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    internal interface ITaskWrappingAsyncResult : IAsyncResult, IDisposable
    {
        Task OriginalTask { get; }
    }
}
