// Stand-in for the host platform: the compared input action of an element inside another element (its parent's id).
namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionFromVisualElemDiffSnippetContext2 : IInputActionFromVisualElemDiffSnippetContext
    {
        int ParentElementId { get; }
    }
}
