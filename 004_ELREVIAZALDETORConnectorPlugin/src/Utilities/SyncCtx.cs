/*
 * Keeps primary-thread helpers together: a shared ISyncCtx, a DoEvents delegate, and an invoke
 * that runs work on the engine's primary thread. EnsurePrimaryThread records the primary thread on
 * its first use by running a lambda there. Later calls from any other thread throw, except when
 * AsyncHelper reports CLI mode.
 */
using System;
using System.Threading;
using _3S.ElreVia.Core;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    public static class SyncCtx
    {
        internal static readonly ISyncCtx Instance = new SyncCtxImpl();

        public static readonly Action DoEvents = AsyncHelper.DoEvents;

        private static Thread s_primaryThread;

        public static void InvokeInPrimaryThread(Action a)
            => APEnvironment.Engine.InvokeInPrimaryThread(a, null, false);

        public static void EnsurePrimaryThread()
        {
            // guard to execute only in ELREVIA Primary Thread to avoid blocking threads.
            if (s_primaryThread == null)
            {
                InvokeInPrimaryThread(() => s_primaryThread = Thread.CurrentThread);
            }

            // In CLI mode the thread check is skipped, though the primary thread is still
            // recorded.
            if (AsyncHelper.IsCLI)
            {
                return;
            }

            if (Thread.CurrentThread != s_primaryThread)
            {
                throw new InvalidOperationException("Only call in primary thread!");
            }
        }

        private sealed class SyncCtxImpl : ISyncCtx
        {
            void ISyncCtx.EnsurePrimaryThread() => EnsurePrimaryThread();
        }
    }
}
