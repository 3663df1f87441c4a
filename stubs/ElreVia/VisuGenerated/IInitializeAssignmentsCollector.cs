// Stand-in for the host platform: collects the assignments that initialize an element, from its type nodes.
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.VisuGenerated
{
    public interface IInitializeAssignmentsCollector
    {
        void Initialize(IVisualisationFactoryCreateArguments createArguments, ITypeNodeTree typeNodes);

        IAssignment[] InitializeAssignments { get; }
    }
}
