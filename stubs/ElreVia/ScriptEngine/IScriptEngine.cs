// Stand-in for the host platform: the host's script engine.

namespace _3S.ElreVia.ScriptEngine
{
    public interface IScriptEngine
    {
    }
}
