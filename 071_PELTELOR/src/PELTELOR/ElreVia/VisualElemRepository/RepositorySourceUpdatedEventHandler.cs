using System;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>What was installed into a repository source, or removed from it, has changed.</summary>
	public delegate void RepositorySourceUpdatedEventHandler(object sender, RepositorySourceUpdatedEventArgs e);

	public class RepositorySourceUpdatedEventArgs : EventArgs
	{
		public RepositorySourceUpdatedEventArgs(IRepositorySource source)
		{
			Source = source;
		}

		public IRepositorySource Source { get; }
	}
}
