// Stand-in for the host platform: one POU call of a task.
namespace _3S.ElreVia.TaskConfig
{
    public interface IPouObject
    {
        string Name { get; }

        string Comment { get; set; }
    }
}
