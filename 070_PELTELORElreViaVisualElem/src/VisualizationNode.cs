using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>A type node that holds a visualization: the one a frame references.</summary>
	internal sealed class VisualizationNode : TypeNode, IVisualizationNode
	{
		internal VisualizationNode(string stName, ITypeNodeType type)
			: base(stName, type)
		{
		}

		/// <summary>The name of the visualization referenced.</summary>
		internal string ReferencedVisualization { get; set; }

		public override void Accept(ITypeNodeVisitor visitor) => visitor.visit(this);

		string IVisualizationNode.ReferencedVisualization => ReferencedVisualization;
	}
}
