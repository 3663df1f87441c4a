using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>Positions of the visualization's code generation.</summary>
    public partial class VisualSourcePosition
    {
        /// <summary>The position of the element (by its index or id) that the code generated for it carries.</summary>
        internal static VisualSourcePosition GetCompilePositionForElement(VisualElemIndexOrID elemIndexOrID)
        {
            var position = new VisualSourcePosition();
            position.SetElementNumber((short)elemIndexOrID._iElemIndex);
            position.SetCompilePosition(true);
            return position;
        }
    }
}
