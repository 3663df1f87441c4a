// Stand-in for the host platform: what an element type adds to the generic element (e.g. an alarm table's defaults), called when the element is made.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElemDelegate
    {
        /// <summary>The element was made: the delegate sets its type's defaults.</summary>
        void AfterCreate(IVisualElemMemberProvider visualElemMemberProvider);

        /// <summary>The element's property tree was made: the delegate may change the element's sub-elements.</summary>
        System.Collections.Hashtable AfterCreatePropertyTree(System.Collections.Hashtable subelements, System.Guid guidOwningObject, System.Collections.Hashtable htObject2PropertyViewNode, IVisualElem caller);
    }
}
