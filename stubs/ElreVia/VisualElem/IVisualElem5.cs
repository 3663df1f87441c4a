// Stand-in for the host platform: one version of an element's interface (the visual editor reaches the element through these).
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElem5 : IVisualElem4
    {
        /// <summary>The elements inside the element (a group's).</summary>
        IVisualElem[] NestedElements { get; }

        /// <summary>The element's values.</summary>
        IVisualElemMemberList MemberList { get; }

        /// <summary>Data the element type adds to the element under that name (e.g. a table's "ArrayVarType"); null: none.</summary>
        object GetAdditionalData(string stWhichData);

        /// <summary>The input events the element type gives the element besides its configured ones; null: none.</summary>
        IInputEvent[] InternalInputEvents { get; }
    }
}
