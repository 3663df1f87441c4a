// Stand-in for the host platform: where an input action of an element is in a visualization that is compared: the element's id, the event's and the action's number.
using _3S.ElreVia.ProjectCompare;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionFromVisualElemDiffSnippetContext : IDiffGenericSnippetContext
    {
        int ElementId { get; }

        int EventNr { get; }

        int ActionNr { get; }
    }
}
