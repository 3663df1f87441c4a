// Stand-in for the host platform: the reduced target visualization's support of elements.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface ITargetVisuLight
    {
        void Initialize(int nProjectHandle, Guid gdObject);

        bool IsTargetVisuLight();

        bool IsSupportedElementMember(IVisualElem elem, long lTypeNodeId, bool bRecursive);

        /// <summary>The target shows elements of the name.</summary>
        bool IsSupportedElement(string stElementName);
    }
}
