namespace PELTELOR.ElreVia.VisualObject.DataSourcesSupport
{
	/// <summary>A visualization in the visual call tree (at the top, or shown by the frame above it).</summary>
	internal class VisuVisualCallTreeNode : VisualCallTreeNodeBase
	{
		internal VisuVisualCallTreeNode(string stInstanceName)
			: base(stInstanceName)
		{
		}
	}
}
