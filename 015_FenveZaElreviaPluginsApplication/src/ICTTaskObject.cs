/*
 * Adds a readable and settable CT task definition to the host's task object.
 */
using _3S.ElreVia.TaskConfig;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    public interface ICTTaskObject : ITaskObject6
    {
        ICTTaskDefinition CTTaskDefinition {get;set;}
    }
}
