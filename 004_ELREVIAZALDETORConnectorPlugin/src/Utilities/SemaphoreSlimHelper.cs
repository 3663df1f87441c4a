/*
 * Turns a wait on a SemaphoreSlim into a disposable holder, so a using block releases exactly once
 * what Acquire or AcquireAsync took.
 */
namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    internal static class SemaphoreSlimHelper
    {
        internal struct SemaphoreHolder : IDisposable
        {
            private readonly SemaphoreSlim _asyncSem;

            public SemaphoreHolder(SemaphoreSlim asyncSem)
            {
                _asyncSem = asyncSem ?? throw new ArgumentNullException(nameof(asyncSem));
            }

            /// <summary>
            /// Each Dispose call releases once, so each holder, including copies of this struct,
            /// must be disposed only once.
            /// </summary>
            public void Dispose()
            {
                _asyncSem.Release();
            }
        }

        internal static SemaphoreHolder Acquire(this SemaphoreSlim asyncSem)
        {
            asyncSem.Wait();
            return new SemaphoreHolder(asyncSem);
        }

        internal static async Task<SemaphoreHolder> AcquireAsync(this SemaphoreSlim asyncSem, CancellationToken token = default(CancellationToken))
        {
            // With ConfigureAwait(false), the holder is returned without going back to the
            // caller's synchronization context.
            await asyncSem.WaitAsync(token).ConfigureAwait(false);
            return new SemaphoreHolder(asyncSem);
        }

        /// <summary>
        /// Returns null when the timeout elapses without entry, and nothing is held in that case.
        /// Cancellation makes WaitAsync throw instead.
        /// </summary>
        internal static async Task<SemaphoreHolder?> AcquireAsync(this SemaphoreSlim asyncSem, TimeSpan timeout, CancellationToken token = default(CancellationToken))
        {
            if (await asyncSem.WaitAsync(timeout, token).ConfigureAwait(false))
            {
                return new SemaphoreHolder(asyncSem);
            }
            return null;
        }
    }
}
