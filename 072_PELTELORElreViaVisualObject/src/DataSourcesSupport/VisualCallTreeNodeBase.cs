using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.VisualObject.DataSourcesSupport
{
	/// <summary>The common part of the visual call tree's nodes: the name and the nodes below.</summary>
	internal abstract class VisualCallTreeNodeBase : IVisualCallTreeNode
	{
		private readonly List<IVisualCallTreeNode> _nodes = new List<IVisualCallTreeNode>();

		protected VisualCallTreeNodeBase(string stName)
		{
			Name = stName;
		}

		public string Name { get; }

		public IList<IVisualCallTreeNode> Nodes => _nodes;

		public void AddNode(IVisualCallTreeNode node) => _nodes.Add(node);

		/// <summary>The node and the nodes below it, indented, one a line.</summary>
		public override string ToString() =>
			string.Join("\n", new[] { Name }.Concat(_nodes.SelectMany(n => n.ToString().Split('\n')).Select(l => "  " + l)));
	}
}
