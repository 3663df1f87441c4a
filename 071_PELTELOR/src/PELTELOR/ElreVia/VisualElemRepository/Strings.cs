/*
 * Serves the plug-in's localized texts. Each property fetches its resource from one shared
 * ResourceManager, created on first use, using a key equal to the property's own name and the
 * culture held by Culture. No text is cached, so setting Culture changes every later read.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>The texts of the plug-in, from Strings.resx.</summary>
	internal static class Strings
	{
		/// <summary>
		/// Stays null until ResourceManager is first read, then holds the single manager used for
		/// every lookup.
		/// </summary>
		private static ResourceManager s_resourceManager;

		/// <summary>
		/// The base name must match the namespace-qualified name of the resources embedded in this
		/// class's assembly. If no such resources exist, the first GetString call throws
		/// MissingManifestResourceException.
		/// </summary>
		internal static ResourceManager ResourceManager =>
			s_resourceManager ?? (s_resourceManager = new ResourceManager("PELTELOR.ElreVia.VisualElemRepository.Strings", typeof(Strings).Assembly));

		/// <summary>
		/// Null by default, and a null culture makes GetString use the current UI culture. A
		/// culture without its own resources falls back to the neutral ones.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		/// <summary>
		/// The key passed to GetString is the property's name. Renaming a property therefore means
		/// renaming the resource entry too, or the property returns null.
		/// </summary>
		internal static string ArchiveRepos_Description => ResourceManager.GetString("ArchiveRepos_Description", Culture);

		internal static string ArchiveRepos_Name => ResourceManager.GetString("ArchiveRepos_Name", Culture);

		internal static string ArchiveRepos_OverwritingExistingRepository => ResourceManager.GetString("ArchiveRepos_OverwritingExistingRepository", Culture);

		/// <summary>
		/// This key and LibraryNotInstalled_Pattern are separate entries, so the singular and
		/// plural texts come from different resources.
		/// </summary>
		internal static string LibrariesNotInstalled_Pattern => ResourceManager.GetString("LibrariesNotInstalled_Pattern", Culture);

		internal static string LibraryNotInstalled_Pattern => ResourceManager.GetString("LibraryNotInstalled_Pattern", Culture);

		internal static string LibraryPlaceholdersNotResolved_Pattern => ResourceManager.GetString("LibraryPlaceholdersNotResolved_Pattern", Culture);

		internal static string ElementLibraryMissing_Pattern => ResourceManager.GetString("ElementLibraryMissing_Pattern", Culture);

		/// <summary>
		/// Each read performs a fresh lookup, so code that needs a text many times pays one lookup
		/// per read.
		/// </summary>
		internal static string RepositoryCommand_Name => ResourceManager.GetString("RepositoryCommand_Name", Culture);

		internal static string RepositoryCommand_Description => ResourceManager.GetString("RepositoryCommand_Description", Culture);

		internal static string AddElementLibrariesCommand_Name => ResourceManager.GetString("AddElementLibrariesCommand_Name", Culture);

		internal static string AddElementLibrariesCommand_Description => ResourceManager.GetString("AddElementLibrariesCommand_Description", Culture);

		internal static string SelectProfileForInsertVisuLibraries => ResourceManager.GetString("SelectProfileForInsertVisuLibraries", Culture);

		/// <summary>
		/// SelectProfileDialog reads this once in its constructor, so a later change to Culture
		/// does not retitle a dialog that is already open.
		/// </summary>
		internal static string SelectProfile_Title => ResourceManager.GetString("SelectProfile_Title", Culture);

		internal static string ProfileNotFound_Pattern => ResourceManager.GetString("ProfileNotFound_Pattern", Culture);

		internal static string ProfileNameMissing_Pattern => ResourceManager.GetString("ProfileNameMissing_Pattern", Culture);

		internal static string RepositoryLocation_Label => ResourceManager.GetString("RepositoryLocation_Label", Culture);

		internal static string Profile_Label => ResourceManager.GetString("Profile_Label", Culture);

		internal static string ExtensionsPage_Title => ResourceManager.GetString("ExtensionsPage_Title", Culture);

		internal static string Extension_Active => ResourceManager.GetString("Extension_Active", Culture);

		internal static string Column_Name => ResourceManager.GetString("Column_Name", Culture);

		internal static string Column_Library => ResourceManager.GetString("Column_Library", Culture);

		internal static string AllRepositoryLocations_Name => ResourceManager.GetString("AllRepositoryLocations_Name", Culture);

		internal static string Html5Controls_Label => ResourceManager.GetString("Html5Controls_Label", Culture);

		internal static string InstalledPage_Title => ResourceManager.GetString("InstalledPage_Title", Culture);

		/// <summary>
		/// GetString returns the stored text unchanged; this class fills in or formats nothing.
		/// </summary>
		internal static string PromptOverwriteProfile_Pattern => ResourceManager.GetString("PromptOverwriteProfile_Pattern", Culture);

		internal static string Html5SelectLocation => ResourceManager.GetString("Html5SelectLocation", Culture);

		internal static string Html5FileDlgFilter => ResourceManager.GetString("Html5FileDlgFilter", Culture);

		internal static string Html5FileOpen_Title => ResourceManager.GetString("Html5FileOpen_Title", Culture);

		internal static string Html5EditorMissing_Pattern => ResourceManager.GetString("Html5EditorMissing_Pattern", Culture);

		internal static string VisuElementToolkitDongleMissing => ResourceManager.GetString("VisuElementToolkitDongleMissing", Culture);

		internal static string ElementNotInstalled_Pattern => ResourceManager.GetString("ElementNotInstalled_Pattern", Culture);

		internal static string UninstallingElements_Title => ResourceManager.GetString("UninstallingElements_Title", Culture);

		internal static string Elements_Unit => ResourceManager.GetString("Elements_Unit", Culture);

		internal static string FinishingOperation_Title => ResourceManager.GetString("FinishingOperation_Title", Culture);

		/// <summary>
		/// The key matches the property name letter for letter, so the resource entry must carry
		/// this same spelling.
		/// </summary>
		internal static string Upating_Repository => ResourceManager.GetString("Upating_Repository", Culture);

		internal static string Column_Vendor => ResourceManager.GetString("Column_Vendor", Culture);

		internal static string Column_Version => ResourceManager.GetString("Column_Version", Culture);

		internal static string Column_Repository => ResourceManager.GetString("Column_Repository", Culture);

		internal static string ExportMessageCategory_Text => ResourceManager.GetString("ExportMessageCategory_Text", Culture);

		internal static string ImportMessageCategory_Text => ResourceManager.GetString("ImportMessageCategory_Text", Culture);

		internal static string TextsExported_Pattern => ResourceManager.GetString("TextsExported_Pattern", Culture);

		internal static string TextsImported_Pattern => ResourceManager.GetString("TextsImported_Pattern", Culture);

		internal static string TextNotImported_Pattern => ResourceManager.GetString("TextNotImported_Pattern", Culture);

		/// <summary>
		/// This and the following five texts title and label ExportDialog and ImportDialog. A
		/// missing key leaves that title or label empty, since a null Text shows as blank.
		/// </summary>
		internal static string ExportDialog_Title => ResourceManager.GetString("ExportDialog_Title", Culture);

		internal static string ImportDialog_Title => ResourceManager.GetString("ImportDialog_Title", Culture);

		internal static string ExportPath_Label => ResourceManager.GetString("ExportPath_Label", Culture);

		internal static string ImportPath_Label => ResourceManager.GetString("ImportPath_Label", Culture);

		internal static string DefaultLanguage_Label => ResourceManager.GetString("DefaultLanguage_Label", Culture);

		/// <summary>
		/// ExportDialog reads this in a field initializer, so the check box text follows the
		/// Culture set before the dialog is created.
		/// </summary>
		internal static string ExportLocalization_Label => ResourceManager.GetString("ExportLocalization_Label", Culture);

		internal static string MainLibraryNotInstalled_Pattern => ResourceManager.GetString("MainLibraryNotInstalled_Pattern", Culture);

		internal static string MainLibraryNoPlaceholderReplacements_Pattern => ResourceManager.GetString("MainLibraryNoPlaceholderReplacements_Pattern", Culture);

		internal static string MainLibraryNotSet_Pattern => ResourceManager.GetString("MainLibraryNotSet_Pattern", Culture);

		internal static string LibraryNotAvailable_Pattern => ResourceManager.GetString("LibraryNotAvailable_Pattern", Culture);

		internal static string LoadingLibs_Title => ResourceManager.GetString("LoadingLibs_Title", Culture);

		internal static string ReadingLibs_Title => ResourceManager.GetString("ReadingLibs_Title", Culture);

		internal static string LoadingLibs_Unit => ResourceManager.GetString("LoadingLibs_Unit", Culture);

		internal static string ArchiveRepos_OverwritingExistingRepositoryProfile => ResourceManager.GetString("ArchiveRepos_OverwritingExistingRepositoryProfile", Culture);

		internal static string Package_OverwritingExistingRepositoryExtension => ResourceManager.GetString("Package_OverwritingExistingRepositoryExtension", Culture);

		/// <summary>
		/// Adding a text takes both a resource entry and a property here with the same name.
		/// </summary>
		internal static string ElementLibraryNotInstalled_Pattern => ResourceManager.GetString("ElementLibraryNotInstalled_Pattern", Culture);
	}
}
