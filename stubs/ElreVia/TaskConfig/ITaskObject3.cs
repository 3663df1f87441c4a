// Stand-in for the host platform: one version of the TaskObject interface.
namespace _3S.ElreVia.TaskConfig
{
    public interface ITaskObject3 : ITaskObject2
    {
        /// <summary>The processor core the task runs on.</summary>
        int Core { get; set; }
    }
}
