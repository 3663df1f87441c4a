using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>The texts of the plug-in, from Strings.resx.</summary>
	internal static class Strings
	{
		private static ResourceManager s_resourceManager;

		internal static ResourceManager ResourceManager =>
			s_resourceManager ?? (s_resourceManager = new ResourceManager("PELTELOR.ElreVia.VisualElemRepository.Strings", typeof(Strings).Assembly));

		internal static CultureInfo Culture { get; set; }

		internal static string ArchiveRepos_Description => ResourceManager.GetString("ArchiveRepos_Description", Culture);

		internal static string ArchiveRepos_Name => ResourceManager.GetString("ArchiveRepos_Name", Culture);

		internal static string ArchiveRepos_OverwritingExistingRepository => ResourceManager.GetString("ArchiveRepos_OverwritingExistingRepository", Culture);

		internal static string LibrariesNotInstalled_Pattern => ResourceManager.GetString("LibrariesNotInstalled_Pattern", Culture);

		internal static string LibraryNotInstalled_Pattern => ResourceManager.GetString("LibraryNotInstalled_Pattern", Culture);

		internal static string LibraryPlaceholdersNotResolved_Pattern => ResourceManager.GetString("LibraryPlaceholdersNotResolved_Pattern", Culture);

		internal static string ElementLibraryMissing_Pattern => ResourceManager.GetString("ElementLibraryMissing_Pattern", Culture);
	}
}
