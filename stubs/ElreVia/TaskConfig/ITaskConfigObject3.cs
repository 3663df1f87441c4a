// Stand-in for the host platform: one version of the TaskConfigObject interface.
using System.Collections.Generic;

namespace _3S.ElreVia.TaskConfig
{
    public interface ITaskConfigObject3 : ITaskConfigObject2
    {
        List<string> ExternalEvents { get; set; }
    }
}
