// Stand-in for the host platform: how a task is triggered.
namespace _3S.ElreVia.TaskConfig
{
    public enum KindOfTask
    {
        CLASSIC_TASK,
        Ipc_Task_Class1,
        Cyclic,
        Event,
        Freewheeling,
        Free,
        Status,
        CT_TASK_CYCLIC,
        CyclicTask = Cyclic,
    }
}
