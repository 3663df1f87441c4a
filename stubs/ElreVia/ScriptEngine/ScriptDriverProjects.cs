// Stand-in for the host platform: the script driver for projects: gives scripts "projects", and
// makes the script object of an open project (with the members its extenders add).
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ScriptEngine.BasicFunctionality;

namespace _3S.ElreVia.ScriptEngine
{
    [TypeGuid("{95F453E2-5021-47f5-9D35-2DABA2439B66}")]
    public class ScriptDriverProjects : IScriptDriver, IScriptDriverProjects
    {
        public void OnDriverLoad(IScriptExecutor executor) => executor.ProvideObjectForScript("projects", new ScriptProjects(this));

        public IExtendedObject<IScriptProject> CreateScriptProject(int nProjectHandle) => new ScriptProject(nProjectHandle);
    }
}
