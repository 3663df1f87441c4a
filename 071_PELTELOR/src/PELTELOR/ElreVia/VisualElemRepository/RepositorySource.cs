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

		public override string ToString() => Name + " (" + RootFolder + ")";
	}
}
