// Stand-in for the host platform: a project wizard that a project template names; File / New
// Project has it build the new project.
namespace _3S.ElreVia.Core
{
    public interface IProjectWizard
    {
        /// <summary>The project built, under the name in the folder; null when none is built.</summary>
        IProject Execute(string projectName, string projectLocation);
    }
}
