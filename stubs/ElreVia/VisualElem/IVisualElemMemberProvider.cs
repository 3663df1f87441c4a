// Stand-in for the host platform: what holds the values of an element by their paths.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElemMemberProvider
    {
        /// <summary>The value at the path; null where the element has none.</summary>
        IVisualElemMember GetVisualElemMember(string stPath);

        /// <summary>The value at the path; where there is none, one with the initial value when bCreate is set.</summary>
        IVisualElemMember GetVisualElemMember(string stPath, bool bCreate, object initValue);
    }
}
