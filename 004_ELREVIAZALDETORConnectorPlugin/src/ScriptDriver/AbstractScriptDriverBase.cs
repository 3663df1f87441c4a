/*
 * Forwards message-loop waits to an injected IMessageLoopAwaiter so script-facing classes can
 * block a synchronous script call until a Task finishes. It also supplies shared URL helpers and a
 * do-nothing progress callback. Derived classes pass the awaiter to the constructor, then call
 * AwaitMessageLoop with Progress, which they may override to supply a real callback.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using _3S.ElreVia.Core;
using _3S.ElreVia.ScriptEngine;
using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.ScriptDriver
{
    /// <summary>
    /// Base class with "AWAIT" method (in the context with a synchronous (Python) script invocation).
    /// It only "hide/wrap" the real implementation calling an interface method of an "IMessageLoopAwaiter".
    /// </summary>
    public abstract class AbstractScriptDriverBase : IMessageLoopAwaiter
    {
        /// <summary>
        /// Target of both AwaitMessageLoop methods; only the constructor sets it.
        /// </summary>
        internal readonly IMessageLoopAwaiter MessageLoopAwaiter;

        protected AbstractScriptDriverBase(IMessageLoopAwaiter messageLoopAwaiter)
        {
            // Passing null leaves the field null, and both AwaitMessageLoop methods dereference
            // it, so a usable driver needs a non-null awaiter.
            if (messageLoopAwaiter != null)
                MessageLoopAwaiter = messageLoopAwaiter;
        }

        internal static Uri ToUrl(string severUrl)
        {
            // UriKind.Absolute makes the constructor throw UriFormatException when the rewritten
            // string is not an absolute URI.
            return new Uri(ExtensionUtils.ToWithHttps(severUrl), UriKind.Absolute);
        }

        internal static Uri NormalizeUrl(Uri serverUrl)
        {
            return ExtensionUtils.CheckAndFixUrl(serverUrl);
        }

        /// <summary>
        /// Progress sink that ignores every report and always answers false to Aborting; its single
        /// shared Instance is the fallback value of Progress.
        /// </summary>
        internal sealed class PcbFake : IProgressCallback2
        {
            internal static readonly PcbFake Instance = new PcbFake();
            public void NextTask(string stTask, int nItemsTotal, string stItemsUnit) { }
            public void TaskProgress(string stItem) { }
            public void TaskProgress(string stItem, int nItemsCompletedIncrement) { }
            public void Finish() { }
            public bool Abortable { get; set; }
            public bool Aborting { get { return false; } }
            public void TaskProgressAbsolute(string stItem, int nItemsCompleted) { }
        }

        protected virtual IProgressCallback Progress
        {
            get { return PcbFake.Instance; }
        }

        /// <summary>
        /// Passes every argument unchanged to the injected awaiter, including bThrowException as
        /// given.
        /// </summary>
        public void AwaitMessageLoop(Task task, IProgressCallback progress = null, CancellationTokenSource tokenSource = null, bool bThrowException = true)
        {
            MessageLoopAwaiter.AwaitMessageLoop(task, progress, tokenSource, bThrowException);
        }

        public TResult AwaitMessageLoop<TResult>(Task<TResult> task, IProgressCallback progress = null, CancellationTokenSource tokenSource = null)
        {
            return MessageLoopAwaiter.AwaitMessageLoop(task, progress, tokenSource);
        }
    }
}
