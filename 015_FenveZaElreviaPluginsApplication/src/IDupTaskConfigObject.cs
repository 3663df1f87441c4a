/*
 * Extends a task configuration object with a list of its tasks, typed as IDupTaskObject.
 */
using System.Collections.Generic;
using _3S.ElreVia.TaskConfig;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    public interface IDupTaskConfigObject : ITaskConfigObject
    {
        IList<IDupTaskObject> Tasks { get; }
    }
}
