using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated.Assignments;

namespace PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode
{
	/// <summary>
	/// Collects every value of an element: a constant is assigned once, at the initialization; an expression
	/// (a variable, where the node allows one) is assigned again at each update, unless only the
	/// initialization is collected.
	/// </summary>
	public class TypeNodeCollectorComplete : TypeNodeCollector
	{
		protected override void AddUpdateAssignmentIfNecessary(ITypeNode typeNode, long lId, string stCompletePath, object value, long lSourcePosition)
		{
			if (value == null)
				return;
			if (IsExpressionAllowed(typeNode) && value is string)
			{
				if (!IsCollectingInitAssignmentsOnly())
					AddUpdateAssignmentIfNecessaryUnchecked(typeNode, lId, stCompletePath, value, lSourcePosition);
				return;
			}
			Assignment assignment = new Assignment();
			assignment.Initialize(lId, value, stCompletePath, false, lSourcePosition, typeNode.Type.Name);
			_initializeAssignments.Add(assignment);
		}

		protected override void AddUpdateAssignmentIfNecessaryUnchecked(ITypeNode typeNode, long lId, string stCompletePath, object value, long lSourcePosition)
		{
			Assignment assignment = new Assignment();
			assignment.Initialize(lId, value, stCompletePath, true, lSourcePosition, typeNode.Type.Name);
			_updateAssignments.Add(assignment);
		}

		protected override bool IsCollectingInitAssignmentsOnly() => false;
	}
}
