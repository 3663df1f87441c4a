using System.Diagnostics;
using System.Linq;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>The element id array of the generated visualization block, declared with the ids as its initial value.</summary>
    internal class VisuBlobElemIdInitialization : VisuBlobElemIdInitialization_Base
    {
        internal VisuBlobElemIdInitialization(LanguageModelHelper lmHelp, string varName)
            : base(varName)
        {
            Debug.Assert(lmHelp != null, "lmHelp != null");
        }

        /// <summary>
        /// The array's declaration: one DINT an id, initialized with the ids in element order; without ids one element
        /// that is not initialized (an empty array cannot be initialized).
        /// </summary>
        internal VarInfo GetVariableDeclaration()
        {
            if (_elemIds.Count == 0)
            {
                return VarInfo.Create(VarName, "ARRAY[0..0] OF DINT");
            }
            return VarInfo.Create(VarName, string.Format("ARRAY[0..{0}] OF DINT", _elemIds.Count - 1),
                "[" + string.Join(", ", _elemIds.Select(id => id.ToString(System.Globalization.CultureInfo.InvariantCulture))) + "]");
        }
    }
}
