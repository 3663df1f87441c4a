using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>One element of the visualization (top-level or nested in a group) and how messages address it.</summary>
    internal class FlatVisualElementEntry
    {
        internal FlatVisualElementEntry(IVisualElem element, VisualElemIndexOrID elementIndexOrID)
        {
            Element = element;
            ElementIndexOrID = elementIndexOrID;
        }

        internal IVisualElem Element { get; }

        internal VisualElemIndexOrID ElementIndexOrID { get; }
    }
}
