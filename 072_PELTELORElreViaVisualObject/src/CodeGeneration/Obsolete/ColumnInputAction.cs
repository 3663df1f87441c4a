namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// An input action of a table column's cell template (written from the table's init provider): the mouse event it
	/// handles (the element call's iMethod, used as the CASE label), the column, its statements and the expressions
	/// they read.
	/// </summary>
	internal class ColumnInputAction
	{
		// The element call's method numbers of the mouse events are in no file of the repository: these are guesses.
		public const int EXECUTEMOUSEDOWN = 1;
		public const int EXECUTEMOUSEUP = 2;
		public const int EXECUTEMOUSEENTER = 3;
		public const int EXECUTEMOUSELEAVE = 4;

		private readonly int _iActionType;
		private readonly int _iColIndex;
		private readonly string _stStatements;
		private readonly string[] _collectedExpressions;

		public ColumnInputAction(int iActionType, int iColIndex, string stStatements, string[] collectedExpressions)
		{
			_iActionType = iActionType;
			_iColIndex = iColIndex;
			_stStatements = stStatements;
			_collectedExpressions = collectedExpressions;
		}

		public int GetActionType() => _iActionType;

		public int GetColIndex() => _iColIndex;

		public string GetStatements() => _stStatements;

		/// <summary>The expressions the statements read; null where none.</summary>
		public string[] GetCollectedExpressions() => _collectedExpressions;
	}
}
