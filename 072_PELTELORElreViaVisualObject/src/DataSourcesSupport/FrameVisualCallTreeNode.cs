using System.Collections.Generic;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.DataSourcesSupport
{
	/// <summary>A frame element in the visual call tree: the visualization nodes of its description and, below it, the visualizations it shows.</summary>
	internal class FrameVisualCallTreeNode : VisualCallTreeNodeBase
	{
		internal FrameVisualCallTreeNode(string stInstanceName, List<IVisualizationNode> visualizationNodes)
			: base(stInstanceName)
		{
			VisualizationNodes = visualizationNodes;
		}

		/// <summary>The visualization nodes of the frame's description tree, parents before their children.</summary>
		internal List<IVisualizationNode> VisualizationNodes { get; }
	}
}
