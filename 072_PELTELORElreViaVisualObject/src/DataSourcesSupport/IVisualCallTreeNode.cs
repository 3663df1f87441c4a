using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject.DataSourcesSupport
{
	/// <summary>A node of the visual call tree: a visualization, or a frame in one (the visualizations it shows below it).</summary>
	internal interface IVisualCallTreeNode
	{
		/// <summary>The visualization's instance name, or the frame element's.</summary>
		string Name { get; }

		IList<IVisualCallTreeNode> Nodes { get; }

		void AddNode(IVisualCallTreeNode node);
	}
}
