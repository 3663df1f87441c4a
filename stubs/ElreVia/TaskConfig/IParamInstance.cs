// Stand-in for the host platform: one parameter of a task's trigger.
namespace _3S.ElreVia.TaskConfig
{
    public interface IParamInstance
    {
    }
}
