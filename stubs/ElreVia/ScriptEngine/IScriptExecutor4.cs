// Stand-in for the host platform: runs scripts, with the fourth set of members.

namespace _3S.ElreVia.ScriptEngine
{
    public interface IScriptExecutor4 : IScriptExecutor
    {
    }
}
