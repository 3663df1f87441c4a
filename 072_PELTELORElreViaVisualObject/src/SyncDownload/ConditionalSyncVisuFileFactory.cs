namespace PELTELOR.ElreVia.VisualObject.SyncDownload
{
	/// <summary>
	/// A file that the runtime takes only where it has none of the name yet (the user file of a conditional user
	/// data download): the runtime keeps an existing one, and the hint tells the user so.
	/// </summary>
	internal class ConditionalSyncVisuFileFactory : ISyncOnlineFileFactory
	{
		internal ConditionalSyncVisuFileFactory(string stHint)
		{
			Hint = stHint;
		}

		/// <summary>The text shown for the file where the runtime keeps its own.</summary>
		internal string Hint { get; }
	}
}
