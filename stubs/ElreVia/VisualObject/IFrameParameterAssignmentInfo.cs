// Stand-in for the host platform: a parameter of a visualization's interface and what a frame passes for it.
namespace _3S.ElreVia.VisualObject
{
    public interface IFrameParameterAssignmentInfo
    {
        string Parameter { get; }

        string Value { get; set; }
    }
}
