// Stand-in for the host platform: hears of the change of an element's property (e.g. a bar display's orientation)
// and adjusts the element's other values.
using System;
using _3S.ElreVia.PropertyView;

namespace _3S.ElreVia.VisualElem
{
    public interface IComplexPropertyChangeListener
    {
        /// <summary>True when the listener has handled the change.</summary>
        bool PropertyChanged(IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, IPropertyViewNode propertyViewNode, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree, ref object currentValue);

        void Replace(int nPositionOffset, int nLength, string stReplacement, IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree);
    }
}
