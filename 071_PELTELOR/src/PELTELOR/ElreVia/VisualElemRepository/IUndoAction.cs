namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// Describes an action, that should be undoable
	/// </summary>
	public interface IUndoAction
	{
		/// <summary>
		/// Reset the state
		/// </summary>
		/// <returns>State to be passed to Redo. Must not be null if you expect a call to Redo.</returns>
		object Undo();
		/// <summary>
		/// Repeat the action
		/// </summary>
		/// <returns>State to be passed to Undo. Must not be null if you expect a call to Undo.</returns>
		object Redo();
		/// <summary>
		/// Clear all references to save memory.
		/// </summary>
		void Finish();
	}
}
