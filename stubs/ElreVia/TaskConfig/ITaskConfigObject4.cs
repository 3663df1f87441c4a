// Stand-in for the host platform: one version of the TaskConfigObject interface.
using System.Collections.Generic;

namespace _3S.ElreVia.TaskConfig
{
    public interface ITaskConfigObject4 : ITaskConfigObject3
    {
        List<ISysEvent> SystemEventList { get; set; }
    }
}
