// Stand-in for the host platform: one version of the TaskObject interface.
namespace _3S.ElreVia.TaskConfig
{
    public interface ITaskObject5 : ITaskObject4
    {
        string TaskGroup { get; set; }
    }
}
