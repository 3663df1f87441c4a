using System.Collections.Generic;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	partial class VarAssignGeneratorVisitor
	{
		/// <summary>
		/// The checksum of the interface a frame's visualization node expects: its parameters (the node's children),
		/// names and types in order, as the referenced visualization's block carries it in its attributes while the two agree.
		/// </summary>
		private static uint CalculateVisualizationNodeChecksum(IVisualizationNode node)
		{
			var parameters = new List<KeyValuePair<string, string>>();
			for (int i = 0; i < node.ChildCount; i++)
			{
				ITypeNode child = node.GetChild(i);
				parameters.Add(new KeyValuePair<string, string>(child.Name, child.Type?.Name));
			}
			return VisualizationInterfaceInfo.CalculateChecksum(parameters);
		}
	}
}
