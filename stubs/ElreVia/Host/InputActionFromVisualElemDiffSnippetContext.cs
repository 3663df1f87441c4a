// Stand-in for the host platform: where the project compare finds an input action of an element in each of the two
// visualizations it compares (the element's id, its parent's id or -1, the event's and the action's number; an
// element inside a parent with no id of its own is named by its instance name).
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.Host
{
    public class InputActionFromVisualElemDiffSnippetContext : IInputActionFromVisualElemDiffSnippetContext2
    {
        public InputActionFromVisualElemDiffSnippetContext(int elementId, int eventNr, int actionNr, int parentElementId, string instanceName)
        {
            ElementId = elementId;
            EventNr = eventNr;
            ActionNr = actionNr;
            ParentElementId = parentElementId;
            InstanceName = instanceName;
        }

        public int ElementId { get; }

        public int EventNr { get; }

        public int ActionNr { get; }

        public int ParentElementId { get; }

        public string InstanceName { get; }
    }
}
