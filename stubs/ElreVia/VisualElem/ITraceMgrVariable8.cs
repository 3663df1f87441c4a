// Stand-in for the host platform: a recorded variable with its own record condition.
namespace _3S.ElreVia.VisualElem
{
    public interface ITraceMgrVariable8 : ITraceMgrVariable
    {
        string RecordCondition { get; set; }
    }
}
