using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>A fault an input action's consistency check found: its message and severity, at the action's position.</summary>
	internal class InputActionConsistencyCheckResult : IInputActionConsistencyCheckResult
	{
		internal InputActionConsistencyCheckResult(string stMessage, Severity severity, long lPosition, int iActionNr)
		{
			Message = stMessage;
			Severity = severity;
			Position = lPosition;
			ActionNumber = iActionNr;
		}

		/// <summary>A fault whose position is the one the action's label was clicked at (the input box's).</summary>
		internal InputActionConsistencyCheckResult(string stMessage, Severity severity, long lPosition, int iActionNr, bool bPositionInActionLabel)
			: this(stMessage, severity, lPosition, iActionNr)
		{
			PositionInActionLabel = bPositionInActionLabel;
		}

		internal bool PositionInActionLabel { get; }

		public string Message { get; }

		public Severity Severity { get; }

		public long Position { get; }

		public int ActionNumber { get; }

		public override string ToString() => Severity + ": " + Message;
	}
}
