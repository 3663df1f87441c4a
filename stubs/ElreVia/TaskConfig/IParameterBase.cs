// Stand-in for the host platform: a parameter definition of a task's trigger.
namespace _3S.ElreVia.TaskConfig
{
    public interface IParameterBase
    {
    }
}
