// Stand-in for the host platform: one version of an element's interface (the visual editor reaches the element through these; no member of them is called here).
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElem5 : IVisualElem4
    {
        /// <summary>The elements inside the element (a group's).</summary>
        IVisualElem[] NestedElements { get; }

        /// <summary>The element's values.</summary>
        IVisualElemMemberList MemberList { get; }
    }
}
