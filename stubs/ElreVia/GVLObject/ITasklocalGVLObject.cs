// Stand-in for the host platform: the list of task-local global variables.
namespace _3S.ElreVia.GVLObject
{
    public interface ITasklocalGVLObject : IGVLObject
    {
    }
}
