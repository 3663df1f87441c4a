// Stand-in for the host platform: the open projects, one of them the primary project.
namespace _3S.ElreVia.Core
{
    public interface IProjectManager
    {
        IProject PrimaryProject { get; }

        event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;

        /// <summary>Creates an empty project in memory; as primary project it replaces the one before.</summary>
        IProject CreateProject(string stName, bool bPrimary);
    }

    public delegate void PrimaryProjectSwitchedEventHandler(IProject oldProject, IProject newProject);
}
