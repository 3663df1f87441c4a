// Stand-in for the host platform: the open projects as scripts see them ("projects").
using _3S.ElreVia.Core;
using _3S.ElreVia.ScriptEngine.BasicFunctionality;

namespace _3S.ElreVia.ScriptEngine
{
    public class ScriptProjects
    {
        private readonly IScriptDriverProjects _driver;

        public ScriptProjects(IScriptDriverProjects driver)
        {
            _driver = driver;
        }

        /// <summary>The primary project (None: no project is open).</summary>
        public IExtendedObject<IScriptProject> primary =>
            SystemInstances.Engine.Projects.PrimaryProject is IProject project ? _driver.CreateScriptProject(project.Handle) : null;
    }
}
