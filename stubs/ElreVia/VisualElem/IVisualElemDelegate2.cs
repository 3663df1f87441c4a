// Stand-in for the host platform: an element type's delegate that also follows the element's dynamic arrays.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElemDelegate2 : IVisualElemDelegate
    {
        /// <summary>Data the element type adds to the element under that name; null: none.</summary>
        object GetAdditionalData(object whichData, IVisualElemMemberProvider visualElemMemberProvider);

        /// <summary>The input events the element type gives the element (its sub-elements by name); null: none.</summary>
        IInputEvent[] GetInternalInputEvents(System.Collections.Hashtable subelements, IVisualElem callingElem);
    }
}
