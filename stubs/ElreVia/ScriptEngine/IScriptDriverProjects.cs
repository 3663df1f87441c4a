// Stand-in for the host platform: the script driver for projects.

namespace _3S.ElreVia.ScriptEngine
{
    public interface IScriptDriverProjects
    {
        /// <summary>The open project of the handle as scripts see it.</summary>
        BasicFunctionality.IExtendedObject<IScriptProject> CreateScriptProject(int nProjectHandle);
    }
}
