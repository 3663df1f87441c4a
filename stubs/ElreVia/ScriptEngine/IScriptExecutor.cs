// Stand-in for the host platform: runs scripts.

namespace _3S.ElreVia.ScriptEngine
{
    public interface IScriptExecutor
    {
    }
}
