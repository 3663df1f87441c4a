using System;
using System.Collections.Generic;
using _3S.ElreVia.ExpressionEvaluation;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode
{
	/// <summary>
	/// Walks the type-node tree of an element (its description with its values) and collects the assignments
	/// of its values: each value of an elementary node is offered to AddUpdateAssignmentIfNecessary, which the
	/// collectors decide on; structures and arrays are walked into, references hold no value.
	/// </summary>
	public abstract class TypeNodeCollector : ITypeNodeVisitor
	{
		protected List<IAssignment> _initializeAssignments = new List<IAssignment>();
		protected List<IUpdateAssignment> _updateAssignments = new List<IUpdateAssignment>();

		private IVisualisationFactoryCreateArguments _createArguments;
		private IDynamicArrayProcessorDelegate _dynamicArrayDelegate;
		private EvaluationType _evaluationType;
		private short _nElementNumber;

		/// <summary>The elements of the dynamic arrays being walked, innermost on top.</summary>
		private readonly Stack<ITypeNode> _dynamicArrayElements = new Stack<ITypeNode>();

		public void Initialize(IVisualisationFactoryCreateArguments createArguments, IDynamicArrayProcessorDelegate dynamicArrayDelegate, EvaluationType evaluationType)
		{
			_createArguments = createArguments;
			_dynamicArrayDelegate = dynamicArrayDelegate;
			_evaluationType = evaluationType;
		}

		/// <summary>Walks the tree; the assignments collected (of this walk only) are given back.</summary>
		/// <param name="nElementNumber">The number of the element in its visualization, for the source positions.</param>
		public void CollectAssignments(ITypeNodeTree typeNodes, int nElementNumber, out IAssignment[] assignments, out IUpdateAssignment[] updateAssignments)
		{
			if (typeNodes == null)
				throw new ArgumentNullException(nameof(typeNodes));
			_initializeAssignments.Clear();
			_updateAssignments.Clear();
			_nElementNumber = (short)nElementNumber;
			typeNodes.Accept(this);
			assignments = _initializeAssignments.ToArray();
			updateAssignments = _updateAssignments.ToArray();
		}

		protected abstract void AddUpdateAssignmentIfNecessary(ITypeNode typeNode, long lId, string stCompletePath, object value, long lSourcePosition);

		/// <summary>A value inside an element of a dynamic array (the element and its name as key).</summary>
		protected virtual void AddUpdateAssignmentIfNecessary(ITypeNode typeNode, long lId, string stCompletePath, object value, long lSourcePosition, object arrayElement, string stKey)
		{
			AddUpdateAssignmentIfNecessary(typeNode, lId, stCompletePath, value, lSourcePosition);
		}

		protected abstract void AddUpdateAssignmentIfNecessaryUnchecked(ITypeNode typeNode, long lId, string stCompletePath, object value, long lSourcePosition);

		protected abstract bool IsCollectingInitAssignmentsOnly();

		protected virtual bool BasicTypeNodeSpecialHandling(IBasicTypeNode node) => false;

		protected virtual bool StructuredTypeNodeSpecialHandling(IStructuredTypeNode node) => false;

		protected virtual bool DynamicArrayNodeSpecialHandling(IDynamicArrayNode node) => false;

		/// <summary>The value to assign for a frame's visualization inside a dynamic array: none by default.</summary>
		protected virtual object GetVisualizationNodeInDynamicArrayAssignments(ITypeNode tnVisuNodeParent, out bool bPreventAssignment)
		{
			bPreventAssignment = false;
			return null;
		}

		/// <summary>Whether the node's value may be an expression (a variable) instead of a constant.</summary>
		protected bool IsExpressionAllowed(ITypeNode typeNode)
		{
			IBasicTypeNode basic = typeNode as IBasicTypeNode;
			return basic != null && basic.AcceptsExpression;
		}

		/// <summary>The position of the node's element in the visualization, as messages give it.</summary>
		protected long DetermineSourcePosition(ITypeNode node)
		{
			IVisualSourcePosition2 pos = APEnvironment.CreateVisualSourcePosition();
			pos.SetElementNumber(_nElementNumber);
			pos.SetCompilePosition(true);
			return pos.Position;
		}

		protected void TraverseChilds(ITypeNode node)
		{
			for (int i = 0; i < node.ChildCount; i++)
				node.GetChild(i).Accept(this);
		}

		#region ITypeNodeVisitor

		void ITypeNodeVisitor.visit(IBasicTypeNode node)
		{
			if (BasicTypeNodeSpecialHandling(node))
				return;
			long lSourcePosition = DetermineSourcePosition(node);
			if (_dynamicArrayElements.Count > 0)
			{
				ITypeNode element = _dynamicArrayElements.Peek();
				AddUpdateAssignmentIfNecessary(node, node.CRCIdNumber, node.CompletePath, node.Value, lSourcePosition, element, element.Name);
			}
			else
				AddUpdateAssignmentIfNecessary(node, node.CRCIdNumber, node.CompletePath, node.Value, lSourcePosition);
		}

		void ITypeNodeVisitor.visit(IStructuredTypeNode node)
		{
			if (!StructuredTypeNodeSpecialHandling(node))
				TraverseChilds(node);
		}

		void ITypeNodeVisitor.visit(IArrayTypeNode node) => TraverseChilds(node);

		/// <summary>A reference holds no value of the element.</summary>
		void ITypeNodeVisitor.visit(IPointerTypeNode node)
		{
		}

		void ITypeNodeVisitor.visit(IDynamicArrayNode node)
		{
			if (DynamicArrayNodeSpecialHandling(node))
				return;
			for (int i = 0; i < node.ChildCount; i++)
			{
				ITypeNode element = node.GetChild(i);
				_dynamicArrayElements.Push(element);
				try
				{
					element.Accept(this);
				}
				finally
				{
					_dynamicArrayElements.Pop();
				}
			}
		}

		void ITypeNodeVisitor.visit(IVisualizationNode node)
		{
			if (_dynamicArrayElements.Count == 0)
			{
				TraverseChilds(node);
				return;
			}
			bool bPreventAssignment;
			object value = GetVisualizationNodeInDynamicArrayAssignments(node.Parent, out bPreventAssignment);
			if (!bPreventAssignment && value != null)
				AddUpdateAssignmentIfNecessary(node, node.CRCIdNumber, node.CompletePath, value, DetermineSourcePosition(node));
		}

		#endregion
	}
}
