using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using _3S.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.StaticElements
{
    /// <summary>
    /// The shapes of the static elements' paint commands, for the static shape variables of the visualization's block:
    /// the commands that are shapes, numbered from 1 on (0 is the background's).
    /// </summary>
    internal class StaticElementsShapeCollector
    {
        private readonly IVisualPaintCommand[] _commands;

        internal StaticElementsShapeCollector(IVisualPaintCommand[] commands)
        {
            Debug.Assert(commands != null, "commands != null");
            _commands = commands;
        }

        /// <summary>The shapes, initialized, in the order of the commands.</summary>
        internal IEnumerable<IShape> GetVariableDeclarations()
        {
            List<IShape> shapes = _commands.OfType<IShape>().ToList();
            for (int i = 0; i < shapes.Count; i++)
            {
                shapes[i].Initialize(i + 1);
            }
            return shapes;
        }
    }
}
