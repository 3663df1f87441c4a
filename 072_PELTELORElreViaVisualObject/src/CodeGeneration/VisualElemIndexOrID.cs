namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// How the build's messages address an element of the visualization: by its id where the element has one
    /// (IVisualElem6), else by the index of its top-level element in the visualization's list, as the editor
    /// reads a position back.
    /// </summary>
    internal struct VisualElemIndexOrID
    {
        internal readonly int _iElemIndex;

        internal VisualElemIndexOrID(int iElemIndexOrID)
        {
            _iElemIndex = iElemIndexOrID;
        }
    }
}
