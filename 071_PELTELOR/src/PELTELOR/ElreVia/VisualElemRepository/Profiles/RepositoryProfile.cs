/*
 * Wraps a visualization profile so repository code can ask which elements the profile's source has
 * installed for it.
 */
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>A profile as its source has it installed: the elements installed for it there.</summary>
	public class RepositoryProfile : IRepositoryProfile
	{
		internal RepositoryProfile(VisualizationProfile profile)
		{
			_Profile = profile;
		}

		internal VisualizationProfile _Profile { get; }

		public IVisualizationProfile VisualizationProfile => _Profile;

		/// <summary>
		/// Nothing is cached: every read calls VisualElementRepository.InstalledElements with the
		/// profile's source and name and wraps the array it returns.
		/// </summary>
		public IRepositoryContent2 Content => new InstalledContent(VisualElementRepository.InstalledElements(_Profile.ContainingSource, _Profile.Name));

		private sealed class InstalledContent : IRepositoryContent2
		{
			public InstalledContent(IVisualElementIdentification[] elements)
			{
				Elements = elements;
			}

			/// <summary>
			/// Holds the array exactly as given, without copying it.
			/// </summary>
			public IVisualElementIdentification[] Elements { get; }
		}
	}
}
