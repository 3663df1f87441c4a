// Stand-in for the host platform: a listener to the project structure that can be paused.
namespace _3S.ElreVia.Core.Objects
{
    public interface IProjectStructureEventListenerManager
    {
        bool EnableProjectStructureEvents { get; set; }
    }
}
