// Stand-in for the host platform: runs scripts, with the fourth set of members.

namespace _3S.ElreVia.ScriptEngine
{
    public interface IScriptExecutor4 : IScriptExecutor
    {
        /// <summary>The progress of the script that runs now (null: none).</summary>
        _3S.ElreVia.Core.IProgressCallback CurrentProgressCallback { get; }

        /// <summary>Raised after each script run.</summary>
        event System.EventHandler<ScriptExecutionEventArgs> Executed;
    }
}
