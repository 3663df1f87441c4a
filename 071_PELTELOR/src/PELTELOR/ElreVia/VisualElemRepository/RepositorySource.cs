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

		/// <summary>The profile of the name that the source's folder holds (just restored there); null when it holds none.</summary>
		internal Profiles.VisualizationProfile GetVisualizationProfileAfterExtracting(string stName) => GetVisualizationProfile(stName, false, null, null);

		/// <summary>
		/// The profile (or extension) of the title that the source's folder holds; null when it holds none,
		/// or (a version given) one of another version.
		/// </summary>
		internal Profiles.VisualizationProfile GetVisualizationProfile(string stTitle, bool bExtension, string stVersion, string stCompany)
		{
			string stFile = System.IO.Path.Combine(RootFolder, stTitle + (bExtension ? Profiles.VisualizationExtension.ExtensionExtension : Profiles.VisualizationProfile.ProfileExtension));
			if (!System.IO.File.Exists(stFile))
				return null;
			Profiles.VisualizationProfile profile = bExtension ? new Profiles.VisualizationExtension(stFile, this) : new Profiles.VisualizationProfile(stFile, this);
			return string.IsNullOrEmpty(stVersion) || profile.Version == new Version(stVersion) ? profile : null;
		}

		public override string ToString() => Name + " (" + RootFolder + ")";
	}
}
