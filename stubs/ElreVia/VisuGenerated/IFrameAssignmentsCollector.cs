// Stand-in for the host platform: collects the assignments of a frame's update, from its type nodes.
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.VisuGenerated
{
    public interface IFrameAssignmentsCollector
    {
        void Initialize(IVisualisationFactoryCreateArguments createArguments, ITypeNodeTree typeNodes);

        IAssignment[] FrameAssignments { get; }
    }
}
