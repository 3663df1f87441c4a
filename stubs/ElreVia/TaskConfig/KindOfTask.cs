// Stand-in for the host platform: how a task is triggered.
namespace _3S.ElreVia.TaskConfig
{
    /// <summary>The plug-ins name the cyclic task by its number too: (KindOfTask)1.</summary>
    public enum KindOfTask
    {
        CLASSIC_TASK,
        Cyclic = 1,
        Ipc_Task_Class1,
        Event,
        Freewheeling,
        Free,
        Status,
        CT_TASK_CYCLIC,
        CyclicTask = Cyclic,
    }
}
