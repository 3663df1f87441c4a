// Stand-in for the host platform: the POU calls of a task, in the order the task calls them.
using System.Collections.Generic;

namespace _3S.ElreVia.TaskConfig
{
    public interface IPouObjectList : IList<IPouObject>
    {
        /// <summary>Appends the call; gives its position.</summary>
        new int Add(IPouObject pou);
    }
}
