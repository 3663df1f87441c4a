using FenveZa.MachineControlStudio.Common;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
// using FenveZa.APSystemInstances; (not in the repository; nothing of it is used)
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.ExtensionMethods;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.StorageFormatManager.ProjectMigration;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.StorageFormatManager
{
	/// <summary>
	/// The storage format manager plugin class.
	/// </summary>
	[SystemInterface("FenveZa.Elrevia.Plugins.ApplicationsProgramming.StorageFormatManager")]
	[TypeGuid("{287C40D9-E0A7-4970-855C-B63E6B3F10FF}")]
	public class StorageFormatManager : ISystemInstanceRequiresInitialization, IStorageFormatManager
	{
		/// <summary>
		/// Event for when the storage format is starting to get upgraded.
		/// </summary>
		public event EventHandler<StorageFormatUpgradeEventArgs> StorageFormatUpgrading;
		/// <summary>
		/// Event for when the storage format has been completed (successfully or unsuccessfully).
		/// </summary>
		public event EventHandler<StorageFormatUpgradeEventArgs> StorageFormatUpgraded;

		/// <summary>
		/// Gets a value indicating whether the storage format of the primary project needs updating.
		/// </summary>
		public bool StorageFormatUpdateRequired { get; private set; }

		/// <summary>
		/// Gets a value indicating whether migration warnings should be hidden.
		/// </summary>
		public bool HideLossOfDataWarnings { get { return ProjectMigrationOptions.HideLossOfDataWarnings; } }
		/// <summary>
		/// Gets a value indicating whether on startup, if an update is required, then it will be automatically performed.
		/// </summary>
		public bool AutoStorageFormatUpdateEnabled { get { return ProjectMigrationOptions.EnableAutoStorageFormatUpdate; } }

		/// <summary>
		/// Gets a value indicating whether a project backup should be created automatically.
		/// </summary>
		public bool AutoProjectBackupEnabled { get { return ProjectMigrationOptions.EnableAutoProjectBackup; } }

		#region CreateProjectBackup
		private string _autobackupOrigVersion = string.Empty;
		private const string McsAutoBackupTag = "McsBackup";
		private bool _createAutoBackupFlag = false;

				
		private void OnAfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			// Both backup fields are reset on every project switch so a pending backup never
			// carries over to another project.
			_createAutoBackupFlag = false; //Set flag to false everytime this is called, for a fresh start. I create a backup after project migration is completed.
			_autobackupOrigVersion = String.Empty; //reset the orig (profile) version of project.
			IDictionary discrepancies;
			//running with GUI
			if (newProject != null && IsStorageFormatUpdateRequired(newProject, false, out discrepancies) && !CoreHelper.IsRunningNoUi())
			{

				if (AutoStorageFormatUpdateEnabled)
				{
					newProject.GetProfile(out var profile, out string profileName);
					var profileVersion = profile.GetVersionConstraint(APPluginGuid)?.Version()?.ToString();
					// The backup name uses the project's previous Application plugin version, or
					// the profile name when that plugin has no version constraint.
					_autobackupOrigVersion = string.IsNullOrWhiteSpace(profileVersion) ? profileName : profileVersion;
					UpgradeStorageProfileNoPrompt();
					// This is set even when the upgrade fails, because
					// UpgradeStorageProfileNoPrompt swallows its exceptions.
					_createAutoBackupFlag = true; //Set it to true, if project was sucessfully migrated.
				}
				else
				{
					//This will handle the case when the user cancels / does not accept the upgrade.
					var activeProj = ProjectHelper.FindObject<IObject>();
					// The prompted upgrade needs an object guid; without an open object the
					// project is treated as not needing an update.
					if (activeProj != null)
					{
						UpgradeStorageProfileWithUserPrompt(newProject.Handle, activeProj.ObjectGuid);
					}
					//Profiles can match otherwise, but the previous check fails.
					else
						this.StorageFormatUpdateRequired = false;
				}
			}
		}

		/// <summary>
		/// Invoked when a elrevia command is executing
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnCommandExecuting(object sender, CommandExecutingEventArgs e)
		{
			//If migration hasn't been marked as completed, just return
			if (!this._createAutoBackupFlag)
				return;

			//If there was a migration and its the first save, create project backup BEFORE saving.
			if (e.CommandGuid == CommandGuids.Elrevia.FileSaveCommand || e.CommandGuid == CommandGuids.Elrevia.FileSaveAsCommand)
			{
				if (AutoProjectBackupEnabled)
				{
					bool validBachArg = false;
					// For Save As, the backup is made only when the first batch argument equals
					// the current project path, so saving under a new name does not consume the
					// one-time backup.
					if (e.CommandGuid == CommandGuids.Elrevia.FileSaveAsCommand)
					{
						if (e.BatchArguments.Length > 0)
						{
							if (APEnvironment.PrimaryProject?.Path == e.BatchArguments[0])
								validBachArg = true;
						}
					}
					else
					{
						validBachArg = true;
					}
					if (validBachArg)
					{
						CreateProjectBackup(APEnvironment.PrimaryProject, false);
						// Cleared after one backup, so only the first qualifying save after
						// migration copies the file.
						_createAutoBackupFlag = false;
					}
				}
			}
		}

		//Guid for Application Plugin
		static Guid APPluginGuid = new Guid("{51472D2D-D22F-4dc4-B859-C53CAA36054B}");

		/// <summary>
		/// Overload for passing IProject reference
		/// </summary>
		/// <param name="project"></param>
		/// <param name="renameIfExists"></param>
		private void CreateProjectBackup(IProject project, bool renameIfExists)
		{
			if (project != null)
			{
				string projectPath = project.Path;

				// A path that already carries the backup tag is copied onto a numbered name beside
				// itself rather than receiving a second tag.
				if (projectPath.Contains(McsAutoBackupTag))
				{
					CreateProjectBackup(projectPath, projectPath, true);
				}
				else
				{
					var projExt = Path.GetExtension(projectPath);
					string newFilePath = GetFullPathWithoutExt(projectPath) + '_' + _autobackupOrigVersion + '_' + McsAutoBackupTag + projExt;
					CreateProjectBackup(projectPath, newFilePath, renameIfExists);
				}
			}
		}

		/// <summary>
		/// OverLoad for passing value paths
		/// </summary>
		/// <param name="origPath"></param>
		/// <param name="newPath"></param>
		/// <param name="renameIfExists"></param>
		private void CreateProjectBackup(string origPath, string newPath, bool renameIfExists)
		{
			if (File.Exists(origPath) && !string.IsNullOrWhiteSpace(newPath))
			{
				if (File.Exists(newPath))
				{
					if (renameIfExists)
					{
						string extension = Path.GetExtension(newPath);
						string filePathWithoutExt = GetFullPathWithoutExt(newPath);
						bool newNameFound = false;

						// Tries name_1 through name_200 and throws when all of them exist.
						for (int i = 1; i <= 200; i++)
						{
							string newFilePath = filePathWithoutExt + "_" + i.ToString() + extension;
							if (!File.Exists(newFilePath))
							{
								newPath = newFilePath;
								newNameFound = true;
								break;
							}
						}
						if (!newNameFound)
							throw new Exception("Backup file could not be created or renamed as file already exist");
					}
					else
					{
						// Without renaming, an existing backup is left alone and no copy is made.
						return;
					}
				}

				try
				{
					// Overwrite is false; an existing target makes the copy fail, and the error is
					// rethrown with its message.
					File.Copy(origPath, newPath, false);
				}
				catch (Exception exp)
				{
					throw new Exception("Error creating backup file (" + exp.Message + ")");
				}
			}
		}
		#endregion

		/// <summary>
		/// Determines if the storage format of the specified project will need updating.
		/// </summary>
		/// <param name="project">The project to check.</param>
		/// <param name="discrepancies">Output list of plugins and versions that do not match for computer profile and project profile.</param>
		/// <returns>True if the storage format will need updating, otherwise false.</returns>
		private bool IsStorageFormatUpdateRequired(IProject project, bool getDiscrepancies, out IDictionary discrepancies)
		{
			discrepancies = null;
			if (project.GetProfile(out var profile, out var profileName))
			{
				var proj = new ProfilePlugins(profile, profileName);
				var mcs = new ProfilePlugins(ComponentManager.Singleton.ActiveProfile, ComponentManager.Singleton.ActiveProfileName);

				if (getDiscrepancies)
				{
					// Both branches store the result on the instance, so merely checking changes
					// StorageFormatUpdateRequired.
					this.StorageFormatUpdateRequired = !proj.ProfilePluginsMatch(mcs, true, out var discreps);
					discrepancies = new Dictionary<Guid, Tuple<Version, PluginDiscrepancy>>(discreps);
				}
				else
				{
					this.StorageFormatUpdateRequired = !proj.ProfilePluginsMatch(mcs, false, out var discreps);
				}

				return this.StorageFormatUpdateRequired;
			}
			// A project whose profile cannot be read is reported as not needing an update, and the
			// stored flag is left unchanged.
			return false;
		}

		/// <summary>
		/// Remove extension from given filepath
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		private string GetFullPathWithoutExt(string filePath)
		{
			try
			{
				// GetDirectoryName returns null for a root path or an empty path, and Path.Combine
				// then throws; the catch returns the input unchanged.
				return Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath));
			}
			catch
			{
				return filePath;
			}
		}
		/// <summary>
		/// Initializes the storage format manager plugin.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched += OnAfterPrimaryProjectSwitched;
			APEnvironment.CommandManager.CommandExecuting += OnCommandExecuting;
		}

		/// <summary>
		/// Overrides/Sets the flag that determines whether the storage format needs upgrading.
		/// </summary>
		public void OverrideStorageFormatUpdateRequired(bool required)
		{
			this.StorageFormatUpdateRequired = required;
		}

		/// <summary>
		/// Upgrades the storage profile and saves the updated project without the user interface, used for automation
		/// </summary>
		public void UpgradeStorageProfileNoPrompt()
		{
			OnStorageFormatUpgrading(
			   new StorageFormatUpgradeEventArgs(
					Guid.Empty,
					APEnvironment.PrimaryProjectHandle,
					SFUpgradeAction.Upgrading));
			bool succeeded;
			try
			{
				APEnvironment.ObjectMgr.ForceUpgradeStorageProfile(
				   APEnvironment.PrimaryProjectHandle);
				succeeded = true;
			}
			catch
			{
				succeeded = false;
			}
			// Any exception counts as failure and keeps the update flag set; the exception itself
			// is not passed on.
			this.StorageFormatUpdateRequired = !succeeded;

			OnStorageFormatUpgraded(
				new StorageFormatUpgradeEventArgs(
					Guid.Empty,
					APEnvironment.PrimaryProjectHandle,
					SFUpgradeAction.Upgraded,
					succeeded));
		}

		/// <summary>
		/// Updates the storage format of the specified project and saves the changes if the user accepts the prompt.
		/// </summary>
		/// <param name="projectHandle">Handle of the project to upgrade.</param>
		/// <param name="objectGuid">Guid of an object in the project to update the storage format for.</param>
		/// <returns>True if the storage format is updated, otherwise false.</returns>
		public bool UpgradeStorageProfileWithUserPrompt(int projectHandle, Guid objectGuid)
		{
			// An invalid handle or an empty guid skips the events and returns the current stored
			// state.
			if (projectHandle >= 0 && objectGuid != Guid.Empty)
			{
				OnStorageFormatUpgrading(
					new StorageFormatUpgradeEventArgs(
						objectGuid,
						projectHandle,
						SFUpgradeAction.Upgrading));

				try
				{

					// If the call throws (for example when the user declines), the flag keeps its
					// earlier value.
					this.StorageFormatUpdateRequired =
						!APEnvironment.ObjectMgr.UpgradeStorageProfileWithUserInteraction(
							projectHandle,
							objectGuid);
				}
				catch(Exception)
				{
					//When the user clicks not to upgrade, it throws an error. In that case do nothing
				}


				OnStorageFormatUpgraded(
				   new StorageFormatUpgradeEventArgs(
					   objectGuid,
					   projectHandle,
					   SFUpgradeAction.Upgraded,
					   !StorageFormatUpdateRequired));
			}
			return !StorageFormatUpdateRequired;
		}

		/// <summary>
		/// Upgrades the storage profile of the primary project and saves the updated project.
		/// </summary>
		/// <returns>True if the storage format is upgraded succesfully, otherwise false.</returns>
		public bool UpgradeStorageProfileWithUserPrompt()
		{
			//Ensure there is a valid object guid of an already opened device/pou/gvl.
			Guid objId = ProjectHelper.FindObject<IObject>()?.ObjectGuid ?? Guid.Empty;
			return UpgradeStorageProfileWithUserPrompt(APEnvironment.PrimaryProjectHandle, objId);
		}

		/// <summary>
		/// Downgrades the project storage profile to match the given project.
		/// </summary>
		/// <param name="refProject">Project to match.</param>
		/// <param name="withPrompt">Whether usser prompt should be shown</param>
		/// <returns>True if downgrade done.</returns>
		public bool DowngradeStorageProfilePrompt(IProject refProject, bool withPrompt)
		{
			return false;
		}
		/// <summary>
		/// Downgrades the project storage profile to match the given version of MCS.
		/// </summary>
		/// <param name="mcsVersion">Version to match.</param>
		/// <param name="withPrompt">Whether usser prompt should be shown</param>
		/// <returns>True if downgrade done.</returns>
		public bool DowngradeStorageProfilePrompt(Version mcsVersion, bool withPrompt)
		{
			return false;
		}

		/// <summary>
		/// Gets whether the active project requires the storage profile to be updated and populates
		/// which plugins (and their specific versions) are preventing the storage profile from matching.
		/// </summary>
		/// <param name="project">Project to check.</param>
		/// <param name="discrepancies">List of plugins whose version is different between MCS and the project.</param>
		/// <returns>True if the storage profile needs updating, otherwise false.</returns>
		public bool StorageFormatUpdateRequiredDetailed(IProject project, out IDictionary discrepancies)
		{
			var req = IsStorageFormatUpdateRequired(project, true, out discrepancies);
			if (StorageFormatUpdateRequired != req)
				StorageFormatUpdateRequired = req;
			return req;
		}

		/// <summary>
		/// Raises the <see cref="StorageFormatUpgrading"/> event with the specified event args.
		/// </summary>
		/// <param name="e">The event args.</param>
		private void OnStorageFormatUpgrading(StorageFormatUpgradeEventArgs e)
		{
			StorageFormatUpgrading?.Invoke(this, e);
		}
		/// <summary>
		/// Raises the <see cref="StorageFormatUpgraded"/> event with the specified event args.
		/// </summary>
		/// <param name="e">The event args.</param>
		private void OnStorageFormatUpgraded(StorageFormatUpgradeEventArgs e)
		{
			StorageFormatUpgraded?.Invoke(this, e);
		}
	}
}
