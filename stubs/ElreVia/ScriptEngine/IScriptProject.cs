// Stand-in for the host platform: a project as scripts see it.

namespace _3S.ElreVia.ScriptEngine
{
    public interface IScriptProject : BasicFunctionality.IBaseObject<IScriptProject>
    {
        /// <summary>The project's handle (the scripts' name).</summary>
        int handle { get; }
    }
}
