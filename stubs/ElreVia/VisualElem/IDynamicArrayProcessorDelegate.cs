// Stand-in for the host platform: processes the elements of dynamic arrays when a type-node tree is walked.
using _3S.ElreVia.VisuGenerated;

namespace _3S.ElreVia.VisualElem
{
    public interface IDynamicArrayProcessorDelegate
    {
        void Initialize(IVisualisationFactoryCreateArguments createArguments);
    }
}
