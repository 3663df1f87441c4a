// Stand-in for the host platform: a task of a task configuration.
using System.Collections;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.TaskConfig
{
    public interface ITaskObject : IObject
    {
        /// <summary>The POU calls of the task (IPouObject).</summary>
        IList POUs { get; }

        string Name { get; }

        KindOfTask KindOf { get; }
    }
}
