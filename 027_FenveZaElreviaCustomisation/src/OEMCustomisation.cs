using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Options;
using FenveZa.Elrevia.Customisation.MessageDialogs;
using FenveZa.Elrevia.Customisation.Properties;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.StorageFormatManager;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using CommonResources = FenveZa.MachineControlStudio.Common.Properties.Resources;

namespace FenveZa.Elrevia.Customisation
{
	/// <summary>
	/// Provides general OEM customizations to the ELREVIA Development System.
	/// See: https://content.helpme-elrevia.com/en/ELREVIA/Cust3S/_cds.cust.intf.ioemcustomprovider.html
	/// </summary>
	[TypeGuid("{0270B8B5-AE0C-45E6-8480-CDBE10182FF6}")]
	public class OEMCustomisation : IOEMCustomizationProvider
	{
		#region Fields

		private static readonly string OPEN_PROJECT_INITIAL_DIRECTORY = "OpenProjectInitialDirectory";
		private static readonly string OPEN_PROJECT_SUB_KEY = "{A45C4DEC-304A-491c-BB07-0413896AA152}";

		#endregion

		#region Properties

		/// <summary>
		/// The property is re-evaluated on every access, so each read or write goes through
		/// CreateSubKey on the local machine root rather than a cached key.
		/// </summary>
		private static IOptionKey OpenProjectOptionKey => SystemInstances.OptionStorage.GetRootKey(OptionRoot.LocalMachine).CreateSubKey(OPEN_PROJECT_SUB_KEY);

		#endregion

		#region Public Methods

		/// <summary>
		/// Initializes a new instance of the <see cref="OEMCustomisation"/> class.
		/// </summary>
		public OEMCustomisation() { }

		#endregion

		#region Interface Implementations

		/// <summary>
		/// Gets the object value specified by the section and key. This method
		/// should return null should the object or value not be available.
		/// </summary>
		/// <param name="stSection">The string section.</param>
		/// <param name="stKey">The string key.</param>
		/// <returns></returns>
		public object GetValue(string stSection, string stKey)
		{
			// Section and key pairs answered here must match those for which HasValue returns
			// true; a key answered here but not flagged there is not consulted.
			switch (stSection)
			{
				// App Icon.
				case null when stKey == "Icon":
					return Resources.MCStudioLarge;

				// Custom window caption.
				case "Frame" when stKey == "Caption":
					string caption = CommonResources.ApplicationName;
					IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
					if (primaryProject != null)
					{
						try
						{
							// Shows the project file name, a trailing asterisk when there are
							// unsaved changes, then the application name; for a dirty
							// "Line.project" the caption is "Line.project* - " followed by the
							// application name.
							caption = $"{new FileInfo(primaryProject.Path).Name}{(primaryProject.Dirty ? "*" : string.Empty)} - {caption}";
						}
						catch
						{
							// Any failure building the caption from the project path falls back to
							// the bare application name.
							caption = CommonResources.ApplicationName;
						}
					}

					return caption;

				// Custom About box content.
				case null when stKey == "AboutDialog":
					return new AboutDialogForm();

				// Custom product path component.
				case null when stKey == "ProductPathComponent":
					return CommonResources.ApplicationName;

				// Prohibits creating/updating the task configuration objects.
				case "TaskConfigObject" when stKey == "ProhibitAutomaticTaskGeneration":
					return true;

				// Start page lists - use our own page.
				case "FileCommands" when stKey == "Homepage" || stKey == "NewsPage":
					return "http://helpdesk.example/mcshelp";

				// No custom content for the 'data has been skipped' message.
				case "ObjectManager" when stKey == "DataHasBeenSkippedMessage":
					// HasValue controls whether this key applies; returning null here gives no
					// custom message text.
					return null;

				//Show warning dialog mesage for the 'StorageFormatManager' when project details have to be converted
				case "FileCommands" when stKey == "LossOfDataWarningBehavior2":
					// This shows a modal dialog each time the key is read, so the answer is not
					// cached between reads.
					MessageDialogResult result = APEnvironment.MessageDialogManager.ShowDialog(new CTUpdateStorageFormatMessageDialog(false));
					switch (result)
					{
						// No maps to 1, Cancel to 2, and Yes or any other result to 0.
						case MessageDialogResult.No:
							return 1;
						case MessageDialogResult.Cancel:
							return 2;
						case MessageDialogResult.Yes:
						default:
							return 0;
					}

				// Disables the web based online help.
				case "OnlineHelp" when stKey == "DisableWebHelp":
					return true;

				//Disables the install from package feature
				case "PackageManager" when stKey == "DoNotUseInstaller":
					return true;

				//Disables the project inspection feature
				case "ProjectInspection" when stKey == "DisableProjectInspection":
					return true;

				// Modifies option storage; Initial and Recent Projects directory.
				case "OptionStorage" when stKey.Contains(OPEN_PROJECT_SUB_KEY):
					// The folder is the user's Documents folder, then the manufacturer name, then
					// the application name.
					string privateDocumentsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), CommonResources.ManufacturerName, CommonResources.ApplicationName);

					// Failure to create the folder is ignored; the initial directory branch then
					// falls back to Documents itself.
					try
					{ if (!Directory.Exists(privateDocumentsPath)) Directory.CreateDirectory(privateDocumentsPath); }
					catch { }

					// When opening or creating a new project, we want project locations to open to 'Documents...MachineControlStudio'.
					if (stKey.EndsWith($"{OPEN_PROJECT_SUB_KEY}/NewProjectLocations"))
					{
						// The default list is written only when no list is stored yet, so
						// user-edited locations are kept.
						if (!OpenProjectOptionKey.HasValue("NewProjectLocations", typeof(ArrayList)))
							OpenProjectOptionKey["NewProjectLocations"] = new ArrayList() { privateDocumentsPath };

						return (ArrayList)OpenProjectOptionKey["NewProjectLocations"];
					}
					else if (stKey.EndsWith($"{OPEN_PROJECT_SUB_KEY}/{OPEN_PROJECT_INITIAL_DIRECTORY}"))
					{
						// We might have already launched MCStudio and we want to preserve the user experience.
						if (OpenProjectOptionKey.HasValue(OPEN_PROJECT_INITIAL_DIRECTORY, typeof(string)))
							return (string)OpenProjectOptionKey[OPEN_PROJECT_INITIAL_DIRECTORY];
						else if (Directory.Exists(privateDocumentsPath))
							return privateDocumentsPath;
						else
							return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
					}
					else // Otherwise, no changes.
					{
						break;
					}
			}
			return null;
		}

		/// <summary>
		/// Determines whether an object value contains the section and key specified.
		/// </summary>
		/// <param name="stSection">The string section.</param>
		/// <param name="stKey">The string key.</param>
		/// <returns>True if the object has the specified value.</returns>
		public bool HasValue(string stSection, string stKey)
		{
			switch (stSection)
			{
				// App Icon, About box content and product path component.
				case null when stKey == "Icon" || stKey == "AboutDialog" || stKey == "ProductPathComponent":
					return true;

				// This sets a different start page.
				case "FileCommands" when stKey == "Homepage" || stKey == "NewsPage" || stKey == "LossOfDataWarningBehavior2":
					// The start page and the storage format warning are suppressed when running
					// without a user interface, so no dialog is shown there.
					return !CoreHelper.IsRunningNoUi();

				// Custom window caption.
				case "Frame" when stKey == "Caption":
					return true;

				// Disables the web based online help.
				case "OnlineHelp" when stKey == "DisableWebHelp":
					return true;

				// Hide 'data has been skipped' warning when task and variable configurations are not compatible
				case "ObjectManager" when stKey == "DataHasBeenSkippedMessage":
					// Whether the skipped data message is overridden follows the storage format
					// manager setting.
					return SFMInstances.StorageFormatManager.HideLossOfDataWarnings;

				// Modifies option storage; Initial and Recent Projects directory.
				case "OptionStorage" when stKey.EndsWith($"{OPEN_PROJECT_SUB_KEY}/NewProjectLocations") || stKey.EndsWith($"{OPEN_PROJECT_SUB_KEY}/OpenProjectInitialDirectory"):
					return true;

				// Prohibits creating/updating the task configuration objects.
				case "TaskConfigObject" when stKey == "ProhibitAutomaticTaskGeneration":
					return true;

				//Disables the install from package feature
				case "PackageManager" when stKey == "DoNotUseInstaller":
					return true;

				//Disables the project inspection feature
				case "ProjectInspection" when stKey == "DisableProjectInspection":
					return true;
			}
			return false;
		}

		#endregion
	}
}
