// Stand-in for the host platform: decides which members of an enumeration a property of an element offers.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IDynamicEnumMemberVisibilityChecker
    {
        /// <summary>Made ready for the element (of the visualization in the project) and its description tree.</summary>
        void Initialize(int iProjectHandle, Guid gdVisu, IVisualElem visualElem, ITypeNodeTree typeNodeTree);

        /// <summary>Whether the member whose 'VisibleIf' attribute has the value is offered.</summary>
        bool IsVisible(string stVisibleIfAttributeValue);
    }
}
