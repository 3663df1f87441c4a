// Stand-in for the host platform: one version of the TaskObject interface.
namespace _3S.ElreVia.TaskConfig
{
    public interface ITaskObject6 : ITaskObject5
    {
        /// <summary>Whether the task may call no POU.</summary>
        bool AllowEmpty { get; set; }
    }
}
