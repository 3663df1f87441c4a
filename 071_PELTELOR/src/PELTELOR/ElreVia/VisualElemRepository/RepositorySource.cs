using System;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>A source of the visual element repository, as it is kept in the options.</summary>
	[Serializable]
	public class RepositorySource : IRepositorySource
	{
		public RepositorySource(string stName, string stRootFolder, bool bInternal)
		{
			Name = stName;
			RootFolder = stRootFolder;
			Internal = bInternal;
		}

		public string Name { get; }

		public string RootFolder { get; }

		public bool Internal { get; }

		[field: NonSerialized]
		public event RepositorySourceUpdatedEventHandler Updated;

		internal void RaiseUpdated() => Updated?.Invoke(this, new RepositorySourceUpdatedEventArgs(this));

		public override string ToString() => Name + " (" + RootFolder + ")";
	}
}
