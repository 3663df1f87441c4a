using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>
	/// The profiles and extensions of the repository's sources, read from their folders each time
	/// they are asked for; a name that several sources hold is taken from the first of them.
	/// </summary>
	public class VisualProfileManager
	{
		public static VisualProfileManager Singleton { get; } = new VisualProfileManager();

		/// <summary>While set (libraries loaded for the repository), a project that loads them is given no profile.</summary>
		public bool PreventAutomaticProfileAssignment { get; set; }

		internal List<VisualizationProfile> _AvailableProfiles => Read(VisualizationProfile.ProfileExtension, (f, s) => new VisualizationProfile(f, s));

		public IVisualizationProfile[] AvailableExtensions => Read(VisualizationExtension.ExtensionExtension, (f, s) => new VisualizationExtension(f, s)).ToArray();

		/// <summary>The HTML5 controls installed in the sources, a content a source.</summary>
		public IEnumerable<IRepositoryContent2> AvailableHtml5Controls
		{
			get
			{
				var contents = new List<IRepositoryContent2>();
				foreach (IRepositorySource source in APEnvironment.VisualElementRepository.Sources)
					contents.Add(new Html5Content(Html5VisualElementIdentification.InstalledIn(source)));
				return contents;
			}
		}

		private sealed class Html5Content : IRepositoryContent2
		{
			public Html5Content(IVisualElementIdentification[] elements)
			{
				Elements = elements;
			}

			public IVisualElementIdentification[] Elements { get; }
		}

		/// <summary>
		/// The profile the primary project's visualizations are made with: the one a project is given when it loads the
		/// visualization libraries, the newest (the stand-in's projects keep no profile of their own); null when there is none.
		/// </summary>
		public IVisualizationProfile ActiveProfile => FindNewestProfile();

		/// <summary>The profile of the highest version; null when there is none.</summary>
		public IVisualizationProfile FindNewestProfile() => _AvailableProfiles.OrderByDescending(p => p.Version).FirstOrDefault();

		/// <summary>The profiles the source's folder holds.</summary>
		internal List<VisualizationProfile> ProfilesOf(IRepositorySource source) =>
			source == AllRepositoryLocations.Singleton
				? Read(VisualizationProfile.ProfileExtension, (f, s) => new VisualizationProfile(f, source))
				: Directory.Exists(source.RootFolder)
				? Directory.GetFiles(source.RootFolder, "*" + VisualizationProfile.ProfileExtension).OrderBy(f => f).Select(f => new VisualizationProfile(f, source)).ToList()
				: new List<VisualizationProfile>();

		private static List<VisualizationProfile> Read(string stExtension, Func<string, IRepositorySource, VisualizationProfile> create)
		{
			var profiles = new List<VisualizationProfile>();
			foreach (IRepositorySource source in APEnvironment.VisualElementRepository.Sources)
			{
				if (!Directory.Exists(source.RootFolder))
					continue;
				foreach (string stFile in Directory.GetFiles(source.RootFolder, "*" + stExtension).OrderBy(f => f))
				{
					if (!profiles.Exists(p => string.Equals(p.Name, Path.GetFileNameWithoutExtension(stFile), StringComparison.OrdinalIgnoreCase)))
						profiles.Add(create(stFile, source));
				}
			}
			return profiles;
		}
	}
}
