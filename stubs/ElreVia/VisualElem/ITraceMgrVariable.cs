// Stand-in for the host platform: one variable recorded by a trace/trend packet.
namespace _3S.ElreVia.VisualElem
{
    public interface ITraceMgrVariable
    {
        string VariableName { get; set; }
    }
}
