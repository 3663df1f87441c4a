// Stand-in for the host platform: one POU call of a task.
namespace _3S.ElreVia.TaskConfig
{
    public interface IPouObject
    {
        string Name { get; set; }

        /// <summary>The id of the call within its task (from the task's id generator).</summary>
        long Id { get; set; }

        string Comment { get; set; }
    }
}
