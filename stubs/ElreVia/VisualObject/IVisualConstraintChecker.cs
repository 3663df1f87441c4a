// Stand-in for the host platform: a check that the visualization's checks run on each element (and, unless it checks
// only elements, on each type node of the element).
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualConstraintChecker
    {
        void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler);

        bool CheckOnlyElement();

        void Check(ITypeNode node, IVisualElem elem, int iElemIndexOrID);
    }
}
