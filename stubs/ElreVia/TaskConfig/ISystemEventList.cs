// Stand-in for the host platform: the system events of the older task configuration.
namespace _3S.ElreVia.TaskConfig
{
    public interface ISystemEventList
    {
    }
}
