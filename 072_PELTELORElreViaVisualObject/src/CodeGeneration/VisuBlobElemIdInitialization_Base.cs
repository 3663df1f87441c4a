using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Collects the ids of a visualization's elements (or of a group's children), in element order, for the id array
    /// that the generated block hands out next to its element array (GetElementIdArray).
    /// </summary>
    internal abstract class VisuBlobElemIdInitialization_Base
    {
        protected readonly List<int> _elemIds = new List<int>();

        protected VisuBlobElemIdInitialization_Base(string varName)
        {
            VarName = varName;
        }

        /// <summary>The name of the array variable.</summary>
        internal string VarName { get; }

        /// <summary>Adds the next element's id: the array's index is the element's place in its list.</summary>
        internal void AddElemId(int id)
        {
            _elemIds.Add(id);
        }
    }
}
