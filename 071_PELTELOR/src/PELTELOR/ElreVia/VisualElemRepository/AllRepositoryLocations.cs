using System;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>The repository dialog's choice of every source at once: its pages show what all sources hold.</summary>
	public sealed class AllRepositoryLocations : IRepositorySource
	{
		public static AllRepositoryLocations Singleton { get; } = new AllRepositoryLocations();

		private AllRepositoryLocations()
		{
		}

		public string Name => Strings.AllRepositoryLocations_Name;

		/// <summary>It has no folder of its own.</summary>
		public string RootFolder => string.Empty;

		public bool Internal => false;

		/// <summary>Nothing is installed into all sources at once.</summary>
		public event RepositorySourceUpdatedEventHandler Updated
		{
			add { }
			remove { }
		}

		public override string ToString() => Name;
	}
}
