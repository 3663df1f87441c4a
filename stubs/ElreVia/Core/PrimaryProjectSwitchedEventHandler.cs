// Stand-in for the host platform: raised when another project becomes the primary project.
namespace _3S.ElreVia.Core
{
    public delegate void PrimaryProjectSwitchedEventHandler(IProject oldProject, IProject newProject);
}
