// Stand-in for the host platform: a system event of the older task configuration.
namespace _3S.ElreVia.TaskConfig
{
    public interface ISystemEvent
    {
    }
}
