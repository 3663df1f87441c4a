// Stand-in for the host platform: the task configuration of an application.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.TaskConfig
{
    public interface ITaskConfigObject : IObject
    {
        /// <summary>The tasks below the task configuration.</summary>
        ITaskObject[] Tasks { get; }
    }
}
