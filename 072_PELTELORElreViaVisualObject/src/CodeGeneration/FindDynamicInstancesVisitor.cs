using _3S.ElreVia.VisualElem;
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>
	/// Walks the type-node tree of each element before the code is generated and registers in the dynamic
	/// instances what the visu FB has to declare for it: the structure behind each animation pointer, the
	/// array behind each dynamic array and the instance of each frame's referenced visualization. Also tells
	/// whether the element paints on real coordinates.
	/// </summary>
	internal class FindDynamicInstancesVisitor : ITypeNodeVisitor
	{
		private readonly CodeGenContext _context;
		private readonly DynamicInstancesList_Base _instances;
		private readonly CodeGenerationInputs _inputsGeneration;
		private readonly ElementInstanceNameHelper _instanceNameHelp;
		private readonly ClientAnimationBuilder _optClientAnimations;

		private ITypeNodeTree _typeNodeTree;
		private IInputConfiguration _optInputConfiguration;
		private Obsolete.TextAssignmentList _optTextAssignmentList;

		internal FindDynamicInstancesVisitor(CodeGenContext context, DynamicInstancesList_Base instances, CodeGenerationInputs inputsGeneration,
			ElementInstanceNameHelper instanceNameHelp, ClientAnimationBuilder optClientAnimations)
		{
			Debug.Assert(context != null, "context != null");
			Debug.Assert(instances != null, "instances != null");
			Debug.Assert(instanceNameHelp != null, "instanceNameHelp != null");
			_context = context;
			_instances = instances;
			_inputsGeneration = inputsGeneration;
			_instanceNameHelp = instanceNameHelp;
			_optClientAnimations = optClientAnimations;
		}

		/// <summary>The element whose tree is walked next.</summary>
		internal IVisualElem CurrentElement { get; set; }

		/// <summary>Set by the walk when a position of the current element is of a real type; the caller resets it per element.</summary>
		internal bool ElementUsesRealCoordinatesPaintCommands { get; set; }

		/// <summary>The instances found so far.</summary>
		internal DynamicInstancesList_Base UsedDynamicInstances
		{
			get { return _instances; }
		}

		/// <summary>The tree of the current element and its input configuration (null where the element has none).</summary>
		internal void SetTypeNodeTree(ITypeNodeTree typeNodeTree, IInputConfiguration optInputConfiguration)
		{
			_typeNodeTree = typeNodeTree;
			_optInputConfiguration = optInputConfiguration;
		}

		/// <summary>The list the texts of the elements' templates are added to (a table's cells), else null.</summary>
		internal void SetTextAssignmentList(Obsolete.TextAssignmentList textAssignmentList)
		{
			_optTextAssignmentList = textAssignmentList;
		}

		/// <summary>Gives the groups found so far the instance names of their children.</summary>
		internal void AssignNestedElementInfo()
		{
			_instances.AssignChildInstanceNames(_instanceNameHelp);
		}

		private void VisitChildren(ITypeNode node)
		{
			for (int i = 0; i < node.ChildCount; i++)
				node.GetChild(i).Accept(this);
		}

		#region ITypeNodeVisitor

		public void visit(IPointerTypeNode node)
		{
			ITypeNode pointed = node.ChildCount > 0 ? node.GetChild(0) : null;
			if (node.IsPointerToAnimation && pointed is IStructuredTypeNode && pointed.Type != null)
				_instances.AddPointerInstance(node, pointed.Type.Name);
			if (pointed != null)
				pointed.Accept(this);
		}

		public void visit(IDynamicArrayNode node)
		{
			if (node.ChildCount > 0 && node.GetChild(0).Type != null)
				_instances.AddDynamicArrayInstance(node, node.GetChild(0).Type.Name);
			VisitChildren(node);
		}

		public void visit(IVisualizationNode node)
		{
			_instances.AddVisualizationInstance(node);
			VisitChildren(node);
		}

		public void visit(IBasicTypeNode node)
		{
			// The element's position and center are INT coordinates; declared as REAL/LREAL they are painted on
			// real coordinates.
			string stPath = node.CompletePath ?? string.Empty;
			string stType = node.Type != null ? node.Type.Name : null;
			if ((stPath.StartsWith("m_StaticPosition", StringComparison.Ordinal) || stPath.StartsWith("m_StaticCenter", StringComparison.Ordinal))
				&& (string.Equals(stType, "REAL", StringComparison.OrdinalIgnoreCase) || string.Equals(stType, "LREAL", StringComparison.OrdinalIgnoreCase)))
			{
				ElementUsesRealCoordinatesPaintCommands = true;
			}
			if (_optTextAssignmentList != null)
				_optTextAssignmentList.AddText(CurrentElement, node);
		}

		public void visit(IArrayTypeNode node)
		{
			VisitChildren(node);
		}

		public void visit(IStructuredTypeNode node)
		{
			VisitChildren(node);
		}

		#endregion
	}
}
