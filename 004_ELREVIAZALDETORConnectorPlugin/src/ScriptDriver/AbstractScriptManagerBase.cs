/*
 * Adds the script executor to the driver base and prefers the executor's current progress callback
 * over the no-op default.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.ScriptEngine;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.ScriptDriver
{
    /// <summary>
    /// Base class referencing all services.
    /// </summary>
    public abstract class AbstractScriptManagerBase : AbstractScriptDriverBase
    {
        internal readonly IScriptExecutor4 Executor;

        protected AbstractScriptManagerBase(IScriptExecutor executor, IMessageLoopAwaiter messageLoopAwaiter)
            : base(messageLoopAwaiter)
        {
            // A non-null executor that does not implement IScriptExecutor4 makes this cast throw
            // InvalidCastException.
            Executor = (IScriptExecutor4)executor;
        }

        protected override IProgressCallback Progress
        {
            get { return Executor.CurrentProgressCallback ?? base.Progress; }
        }
    }
}
