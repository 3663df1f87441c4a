// Stand-in for the host platform: a driver that adds members to the script engine's scope.

namespace _3S.ElreVia.ScriptEngine
{
    public interface IScriptDriver
    {
        /// <summary>Called for each executor when it loads its drivers.</summary>
        void OnDriverLoad(IScriptExecutor executor);
    }
}
