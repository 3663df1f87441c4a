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

		internal static string RepositoryCommand_Name => ResourceManager.GetString("RepositoryCommand_Name", Culture);

		internal static string RepositoryCommand_Description => ResourceManager.GetString("RepositoryCommand_Description", Culture);

		internal static string AddElementLibrariesCommand_Name => ResourceManager.GetString("AddElementLibrariesCommand_Name", Culture);

		internal static string AddElementLibrariesCommand_Description => ResourceManager.GetString("AddElementLibrariesCommand_Description", Culture);

		internal static string SelectProfileForInsertVisuLibraries => ResourceManager.GetString("SelectProfileForInsertVisuLibraries", Culture);

		internal static string SelectProfile_Title => ResourceManager.GetString("SelectProfile_Title", Culture);

		internal static string ProfileNotFound_Pattern => ResourceManager.GetString("ProfileNotFound_Pattern", Culture);

		internal static string ProfileNameMissing_Pattern => ResourceManager.GetString("ProfileNameMissing_Pattern", Culture);

		internal static string RepositoryLocation_Label => ResourceManager.GetString("RepositoryLocation_Label", Culture);

		internal static string Profile_Label => ResourceManager.GetString("Profile_Label", Culture);

		internal static string ExtensionsPage_Title => ResourceManager.GetString("ExtensionsPage_Title", Culture);

		internal static string Extension_Active => ResourceManager.GetString("Extension_Active", Culture);

		internal static string Column_Name => ResourceManager.GetString("Column_Name", Culture);

		internal static string Column_Library => ResourceManager.GetString("Column_Library", Culture);
	}
}
