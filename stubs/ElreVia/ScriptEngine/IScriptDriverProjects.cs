// Stand-in for the host platform: the script driver for projects.

namespace _3S.ElreVia.ScriptEngine
{
    public interface IScriptDriverProjects
    {
    }
}
