/*
 * Holds a visualization node and a tab node, both as TypeNode, to serve the three frame reference
 * parameter interfaces; VisualizationNode exposes the first and SetNodeTab replaces the second.
 */
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	internal class VisualFrameReferenceParameterInfoTab : IVisualFrameReferenceParameters3, IVisualFrameReferenceParameters2, IVisualFrameReferenceParameters
	{
		internal TypeNode Node
		{
			get;
			set;
		}
		internal TypeNode NodeTab
		{
			get;
			set;
		}

		#region Constructors

		internal VisualFrameReferenceParameterInfoTab(
			IVisualizationNode node,
			IStructuredTypeNode nodeTab)
		{
			// The asserts run only in debug builds; in release a node that is not a TypeNode makes
			// the cast throw InvalidCastException.
			System.Diagnostics.Debug.Assert(
				node is TypeNode,
				"node is TypeNode");
			System.Diagnostics.Debug.Assert(
				nodeTab is TypeNode,
				"nodeTab is TypeNode");
			
			this.Node = (TypeNode)node;
			this.NodeTab = (TypeNode)nodeTab;
		}

		#endregion // Constructors

		#region IVisualFrameReferenceParameters Members

		public IVisualizationNode VisualizationNode
		{
			get
			{
				// Gives null if the stored node is not an IVisualizationNode.
				return this.Node as IVisualizationNode;
			}
		}

		#endregion // IVisualFrameReferenceParameters Members

		#region IVisualFrameReferenceParameters Members

		public void SetNodeTab(ITypeNode node)
		{
			this.NodeTab = (TypeNode)node;
		}

		#endregion
	}

}

/* ---- End Of File ---- */
