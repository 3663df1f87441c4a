// Stand-in for the host platform: one version of the ObjectManager interface.
namespace _3S.ElreVia.Core.Objects
{
    public interface IObjectManager8 : IObjectManager5
    {

        event System.EventHandler<ProjectSavedEventArgs> ProjectSaved;

        event System.EventHandler<ProjectClosedEventArgs> ProjectClosed;
    }
}
