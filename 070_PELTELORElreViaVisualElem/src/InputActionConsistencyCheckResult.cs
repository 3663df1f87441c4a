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

		public string Message { get; }

		public Severity Severity { get; }

		public long Position { get; }

		public int ActionNumber { get; }

		public override string ToString() => Severity + ": " + Message;
	}
}
