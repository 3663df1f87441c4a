using _3S.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisuGenerated.Assignments
{
	/// <summary>
	/// An assignment of a value to an input of an element, as collected from the element's type nodes: the
	/// node's id (its path's CRC), the value (a constant, or a variable where an expression is allowed), the
	/// path, the position in the visualization and the IEC type.
	/// </summary>
	public class Assignment : IAssignment, IUpdateAssignment
	{
		public void Initialize(long lId, object value, string stCompletePath, bool bExpressionAllowed, long lSourcePosition, string stTypeName)
		{
			Id = lId;
			Value = value;
			CompletePath = stCompletePath;
			ExpressionAllowed = bExpressionAllowed;
			SourcePosition = lSourcePosition;
			TypeName = stTypeName;
		}

		public long Id { get; private set; }

		public object Value { get; private set; }

		public string CompletePath { get; private set; }

		public bool ExpressionAllowed { get; private set; }

		public long SourcePosition { get; private set; }

		public string TypeName { get; private set; }

		public override string ToString() => CompletePath + " := " + Value;
	}
}
