/*
 * Links projects open in the engine to a remote server in two directions: checking a stored commit
 * out into a local project, and pushing a local project up as a new commit. Checkout downloads the
 * project file, extracts the chosen archive items from blob storage, opens the project and records
 * a server reference. Sync builds boot application images, hashes and uploads the project file and
 * archive items, creates or reuses the server project and commit, uploads the boot images and then
 * records the reference. References live in an in-memory map keyed by project handle and are
 * mirrored to a ".casref" file beside the project; engine event handlers hooked in
 * OnAllSystemInstancesAvailable keep the two in step. A ProjectSyncRetryInformation object carries
 * the IDs of finished server steps, so a repeated sync skips them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Communication;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.Connector.Plugin.Data;
using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;
using ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.ProjectArchive;
using _3S.ElreVia.VersionCompatibilityManager;
using Newtonsoft.Json;
using Application = ELREVIA.ZALDETOR.AutomationServerCommon.Source.Application;
using Formatting = Newtonsoft.Json.Formatting;
using ProjectAttributes = _3S.ElreVia.Core.ProjectAttributes;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	/// <summary>
	/// As ISystemInstanceRequiresInitialization this class receives OnAllSystemInstancesAvailable,
	/// which is where it subscribes to the engine events that maintain the reference map.
	/// </summary>
	[TypeGuid("{31734CFD-4B06-430D-8552-418751D21C2B}")]
	[SystemInterface("ELREVIA.ZALDETOR.Connector.IAutomationServerConnectionService")]
	public class ZALDETORWorkflowService : IZaldetorWorkflowService, ISystemInstanceRequiresInitialization, IAutomationServerProjectService
	{
		/// <summary>
		/// Raised by SetProjectInfo, DisconnectProject, ProjectClosed and PrimaryProjectSwitched
		/// with the handle, the new reference (null when removed) and the previously mapped one;
		/// ProjectSaved does not raise it.
		/// </summary>
		public event EventHandler<ZaldetorRefChangedEventArgs> ZaldetorRefChanged;

		/// <summary>
		/// Private helper class to communicate the result of a successful commit.
		/// </summary>
		private class ZaldetorCommitResult : IZaldetorCommitResult
		{
			/// <summary>
			/// Built by SyncProject once the server commit exists. The commit's applications are
			/// indexed once by ObjectGuid, and ToDictionary throws ArgumentException if two
			/// applications share a GUID.
			/// </summary>
			public ProjectModelBinding DBProject { get; }
			public Commit DBCommit { get; }

			public IReadOnlyDictionary<Guid, Application> AppsByGuid { get; }

			public ZaldetorCommitResult(ProjectModelBinding dbProject, Commit dbCommit)
			{
				DBProject = dbProject;
				DBCommit = dbCommit;
				AppsByGuid = dbCommit.Applications.ToDictionary(a => a.ObjectGuid);
			}
		}

		/// <summary>
		/// Command id passed to ICommandManager2.ExecuteCommand together with the project path when
		/// a checked-out project is opened as the primary project.
		/// </summary>
		private static readonly Guid GUID_FILEOPENCOMMAND = new Guid("{9D09E965-6254-46fd-9C21-B27FD2E97B52}");
		/// <summary>
		/// Every dependency is stored as a factory and invoked on each property read, so a service
		/// is looked up when it is used rather than when this object is built.
		/// </summary>
		private readonly Func<IEngine10> _engine;
		private readonly Func<IObjectManager8> _objectMgr;
		private IEngine10 Engine
		{
			get
			{
				return _engine();
			}
		}

		private IObjectManager8 ObjectMgr
		{
			get
			{
				return _objectMgr();
			}
		}

		private readonly Func<IZaldetorBlobService> _zaldetorBlobService;
		private IZaldetorBlobService ZaldetorBlobService
		{
			get
			{
				return _zaldetorBlobService();
			}
		}

		private readonly Func<IZaldetorWorkflowUIService> _zaldetorWorkflowUIService;
		private IZaldetorWorkflowUIService ZaldetorWorkflowUIService
		{
			get
			{
				return _zaldetorWorkflowUIService();
			}
		}

		private readonly Func<IZaldetorGatewaySyncService> _zaldetorGatewaySyncService;
		private IZaldetorGatewaySyncService ZaldetorGatewaySyncService
		{
			get
			{
				return _zaldetorGatewaySyncService();
			}
		}

		private readonly Func<IZaldetorCommitService> _zaldetorCommitService;
		private IZaldetorCommitService ZaldetorCommitService
		{
			get
			{
				return _zaldetorCommitService();
			}
		}

		private readonly Func<IZaldetorRestApiService> _zaldetorRestApiService;
		private IZaldetorRestApiService ZaldetorRestApiService
		{
			get
			{
				return _zaldetorRestApiService();
			}
		}

		private readonly Func<ICASBootAppService> _zaldetorBootAppService;
		private ICASBootAppService ZALDETORBootAppService
		{
			get
			{
				return _zaldetorBootAppService();
			}
		}

		/// <summary>
		/// The factory may return null, so every use goes through the null-conditional operator.
		/// </summary>
		private readonly Func<IVersionCompatibilityManager2> _versionCompatibilityMgrOrNull;

		/// <remarks>
		/// Might be null if the <c>VersionCompatibilityManager_Plugin</c> is not loaded into ELREVIA.
		/// </remarks>
		private IVersionCompatibilityManager2 VersionCompatibilityMgrOrNull
		{
			get
			{
				return _versionCompatibilityMgrOrNull();
			}
		}

		/// <summary>
		/// Cache for AppSuppressors; filled from _appSuppressorFactory on first read and reused
		/// after that.
		/// </summary>
		private IReadOnlyCollection<IZaldetorBootApplicationSuppressor> _appSuppressors;
		private readonly Func<IEnumerable<IZaldetorBootApplicationSuppressor>> _appSuppressorFactory;

		/// <summary>
		/// The factory result is copied into a List, which is never null, so the factory runs only
		/// on the first read.
		/// </summary>
		private IReadOnlyCollection<IZaldetorBootApplicationSuppressor> AppSuppressors
		{
			get
			{
				return _appSuppressors
					   ?? (_appSuppressors =
							   new List<IZaldetorBootApplicationSuppressor>(_appSuppressorFactory()));
			}
		}

		/// <summary>
		/// Each lambda reads the static environment when it is invoked, not when this constructor
		/// runs. The suppressor factory is passed as a method group and called lazily through
		/// AppSuppressors.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		public ZALDETORWorkflowService() : this(
			() => global::ELREVIA.ZALDETOR.Connector.Plugin.APEnvironment.Engine,
			() => global::ELREVIA.ZALDETOR.Connector.Plugin.APEnvironment.ObjectMgr,
			() => global::ELREVIA.ZALDETOR.Connector.Plugin.APEnvironment.ZaldetorBlobService,
			() => global::ELREVIA.ZALDETOR.Connector.Plugin.APEnvironment.ZaldetorWorkflowUIService,
			() => global::ELREVIA.ZALDETOR.Connector.Plugin.APEnvironment.ZaldetorGatewaySyncService,
			() => global::ELREVIA.ZALDETOR.Connector.Plugin.APEnvironment.ZaldetorCommitService,
			() => global::ELREVIA.ZALDETOR.Connector.Plugin.APEnvironment.ZaldetorRestApiService,
			() => global::ELREVIA.ZALDETOR.Connector.Plugin.APEnvironment.ZALDETORBootAppService,
			() => global::ELREVIA.ZALDETOR.Connector.Plugin.APEnvironment.VersionCompatibilityMgrOrNull,
			global::ELREVIA.ZALDETOR.Connector.Plugin.APEnvironment.CreateZaldetorBootApplicationSuppressors
			) { }

		// For tests
		[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		internal ZALDETORWorkflowService(
			IEngine10 engine,
			IObjectManager8 objectMgr,
			IZaldetorBlobService blobService,
			IZaldetorWorkflowUIService workflowUIService,
			IZaldetorGatewaySyncService zaldetorGatewaySyncService,
			IZaldetorCommitService zaldetorCommitService,
			IZaldetorRestApiService zaldetorRestApiService,
			ICASBootAppService zaldetorBootAppService,
			IVersionCompatibilityManager2 versionCompatibilityMgrOrNull,
			Func<IEnumerable<IZaldetorBootApplicationSuppressor>> createZaldetorBootApplicationSuppressors
			) : this(
			() => engine,
			() => objectMgr,
			() => blobService,
			() => workflowUIService,
			() => zaldetorGatewaySyncService,
			() => zaldetorCommitService,
			() => zaldetorRestApiService,
			() => zaldetorBootAppService,
			() => versionCompatibilityMgrOrNull,
			createZaldetorBootApplicationSuppressors
			) { }
		/// <summary>
		/// Handle-to-reference map that holds the connection state. IsProjectConnected and the
		/// lookup methods read only this map, never the ".casref" file.
		/// </summary>
		private readonly Dictionary<int, ZaldetorRef> _zaldetorRefs
			= new Dictionary<int, ZaldetorRef>();

		/// <summary>
		/// Shadows the static environment class of the same name, so APEnvironment.X inside this
		/// class resolves through this instance's factories. Injected test doubles are therefore
		/// used as well.
		/// </summary>
		private ZALDETORWorkflowService APEnvironment
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Shared target of both public constructors. It only stores the factories; nothing is
		/// invoked here.
		/// </summary>
		private ZALDETORWorkflowService(
			Func<IEngine10> engine,
			Func<IObjectManager8> objectMgr,
			Func<IZaldetorBlobService> blobService,
			Func<IZaldetorWorkflowUIService> workflowUIService,
			Func<IZaldetorGatewaySyncService> zaldetorGatewaySyncService,
			Func<IZaldetorCommitService> zaldetorCommitService,
			Func<IZaldetorRestApiService> zaldetorRestApiService,
			Func<ICASBootAppService> zaldetorBootAppService,
			Func<IVersionCompatibilityManager2> versionCompatibilityMgrOrNull,
			Func<IEnumerable<IZaldetorBootApplicationSuppressor>> createZaldetorBootApplicationSuppressors
			)
		{
			_engine = engine;
			_objectMgr = objectMgr;
			_zaldetorBlobService = blobService;
			_zaldetorWorkflowUIService = workflowUIService;
			_zaldetorGatewaySyncService = zaldetorGatewaySyncService;
			_zaldetorCommitService = zaldetorCommitService;
			_zaldetorRestApiService = zaldetorRestApiService;
			_zaldetorBootAppService = zaldetorBootAppService;
			_versionCompatibilityMgrOrNull = versionCompatibilityMgrOrNull;
			_appSuppressorFactory = createZaldetorBootApplicationSuppressors;
		}

		/// <summary>
		/// Returns the handle of the opened project, or -1 when the user aborts right after the
		/// previous primary project was closed. When updateFlags is left at its default, version
		/// upgrades happen without prompting.
		/// </summary>
		public int CheckoutProjectFromServer(
			IZaldetorCheckoutInfo info,
			IProgressCallback progress,
			bool bPrimaryProject = true,
			VersionUpdateFlags updateFlags = VersionUpdateFlags.VersionUpgradeWithoutUIPrompting
			)
		{
			var serverUrl = info.ServerUrl;
			var projectCommit = info.SelectedCommit;

			// The same three checks are repeated in ExtractProjectForCheckout. Here they fail
			// early, before the primary project is closed or anything is downloaded.
			if (projectCommit.Project == null)
				throw new ArgumentException("Commit has no project", nameof(info));

			if (projectCommit.SourceInfo == null)
				throw new ArgumentException("Commit has no source info", nameof(info));

			if (projectCommit.SourceInfo.BlobStoragePath == null)
				throw new ArgumentException("Commit has no storage path", nameof(info));

			var projectPath = info.ProjectPath;

			// When the caller says the file already exists, the download is skipped, so the file
			// has to be present on disk.
			if (info.ProjectFileAlreadyExists && !File.Exists(projectPath))
				throw new FileNotFoundException("Project file does not exist", projectPath);

			var archiveExtractInfo = info.ArchiveExtractInfo;

			// Ensure that downloading project file can be aborted
			if (progress != null)
				progress.Abortable = true;

			// A primary checkout replaces the current primary project, so that project is closed
			// first. An empty or whitespace path shows as an empty name in the progress text.
			if (bPrimaryProject)
			{
				var primaryProject = Engine.Projects.PrimaryProject;
				if (primaryProject != null)
				{
					var fullPath = primaryProject.Path;
					var projectName = string.IsNullOrWhiteSpace(fullPath) ? "" : Path.GetFileName(fullPath);
					progress?.TaskProgress(string.Format(Properties.Resources.ClosingExistingProjectMessage, projectName));
					primaryProject.Close();
				}
			}

			// At this point the previous primary project is already closed and nothing has been
			// downloaded.
			if (progress != null && progress.Aborting)
				return -1;

			progress?.NextTask(Properties.Resources.CheckoutProjectFromServerProgressMessage);

			IProject project = null;
			try
			{
				if (!info.ProjectFileAlreadyExists)
				{
					progress?.NextTask(Properties.Resources.DownloadingProjectFileProgressMessage);
					APEnvironment.ZaldetorBlobService.DownloadBlob(
						serverUrl,
						projectCommit.Project.ID,
						projectCommit.SourceInfo.BlobStoragePath.ToString(),
						projectPath,
						progress
						);
				}
				// Archive items are extracted into the project location before the project itself
				// is opened by ExtractProjectForCheckout.
				ExtractProjectArchiveItemsForCheckout(
					serverUrl,
					projectCommit,
					projectPath,
					archiveExtractInfo,
					bPrimaryProject,
					progress);

				project = ExtractProjectForCheckout(
					serverUrl,
					projectCommit,
					projectPath,
					bPrimaryProject,
					updateFlags
				);

				// Gateway synchronization runs after the project is open and its reference has
				// been written; the async call is awaited through AsyncHelper.AwaitMessageLoop.
				AsyncHelper.AwaitMessageLoop(
					APEnvironment.ZaldetorGatewaySyncService.SynchronizeGatewaysAsync(serverUrl, progress)
				);

				return project.Handle;
			}
			catch
			{
				// project is non-null only after ExtractProjectForCheckout has returned, so only a
				// failure in gateway sync closes the freshly opened project. Earlier failures
				// leave nothing open to close, and the exception is rethrown unchanged.
				project?.Close();
				throw;
			}
		}

		/// <summary>
		/// Works in two passes: first every selected item is downloaded and extracted, then each
		/// category finishes its items together. For a non-primary checkout the set stays empty, so
		/// no blob is fetched, but the finishing progress step and logger.Finish still run.
		/// </summary>
		private void ExtractProjectArchiveItemsForCheckout(
			Uri serverUrl,
			ZaldetorCommit commit,
			string projectPath,
			ZaldetorProjectArchiveExtractInfo archiveInfo,
			bool bPrimaryProject,
			IProgressCallback progress
		)
		{
			// The SortedSet removes duplicates, so an item that is both selected and a
			// download-information item is extracted only once.
			SortedSet<JsonItemImpl> itemsToExtract = new SortedSet<JsonItemImpl>();
			if (bPrimaryProject)
			{
				var itemsForProject = commit.GetProjectArchiveItems();

				// An explicit selection in archiveInfo replaces the commit's default selection. A
				// null archiveInfo or a null item list falls back to the default.
				foreach (var item in archiveInfo?.ProjectArchiveItems ?? itemsForProject.DefaultSelection)
					itemsToExtract.Add(item);

				// Download-information items are added for a primary checkout whatever the
				// selection was.
				foreach (
					var infoItem in
						itemsForProject.AvailableItems.Where(
							ProjectArchiveCategoryHelper.IsDownloadInformation))
					itemsToExtract.Add(infoItem);
			}

			progress?.NextTask(Properties.Resources.FetchingArchiveItemsProgressMessage, itemsToExtract.Count, "Files");

			var archiveItemLogger = APEnvironment.ZaldetorWorkflowUIService.CreateNotifyHandler();

			foreach (var item in itemsToExtract)
			{
				// Cancellation is checked before each item, so an abort stops between downloads
				// and leaves the items already extracted on disk.
				AsyncHelper.ThrowIfCancelled(progress);

				var category = item.Category;

				archiveItemLogger.SetCurrentCategory(category);

				var itemName = category.GetArchiveItemDisplayName(item.Id);
				progress?.TaskProgress(string.Format(Properties.Resources.ArchiveItemProgressDisplay, itemName, category.Name));

				// Download from the blob storage
				var artifact = commit.SourceInfo.ProjectArchiveStorageRefs
								   .Single(r => r.CategoryGuid == item.ArchiveCategoryGuid && r.ItemId == item.Id);
				// The storage ref is matched on category GUID and item id with Single, which
				// throws if the commit lists no match or several. The blob stream is disposed
				// after each extraction.
				using (var inReader = APEnvironment.ZaldetorBlobService.GetBlobStream(serverUrl, commit.Project.ID, artifact.BlobStoragePath.ToString(), progress))
				{
					// Categories that implement IProjectArchiveCategory4 also receive the device
					// and library repository paths; these are null when archiveInfo is null.
					if (item.Category is IProjectArchiveCategory4 category4)
						category4.ExtractArchiveItem(projectPath, archiveInfo?.DeviceRepositoryPath, archiveInfo?.LibraryRepositoryPath, item.Id, inReader, archiveItemLogger);
					else
						item.Category.ExtractArchiveItem(projectPath, item.Id, inReader, archiveItemLogger);
				}
			}

			if (progress != null)
				progress.NextTask(Properties.Resources.FinishingArchiveItemsProgressMessage, itemsToExtract.Count);

			// Runs only after every item is extracted. FinishArchiveItems is called once per
			// category with all of that category's ids, for example one call with ids [a, b]
			// rather than two calls.
			foreach (var akv in itemsToExtract.GroupBy(i => i.Category, i => i.Id))
			{
				var ids = akv.ToArray();
				progress?.TaskProgress(akv.Key.Name, ids.Length);

				if (akv.Key is IProjectArchiveCategory2 archiveCategory2)
					archiveCategory2.FinishArchiveItems(projectPath, archiveInfo?.DeviceRepositoryPath, archiveInfo?.LibraryRepositoryPath, ids);
				else
					akv.Key.FinishArchiveItems(projectPath, ids);
			}

			archiveItemLogger.Finish();
		}

		/// <summary>
		/// Records the server reference for the checked-out project. A primary project is opened
		/// through the command manager; any other project is opened read-only in the background.
		/// </summary>
		private IProject ExtractProjectForCheckout(
			Uri serverUrl,
			ZaldetorCommit commit,
			string projectPath,
			bool bPrimaryProject,
			VersionUpdateFlags updateFlags)
		{
			if (commit.Project == null)
				throw new ArgumentException("Commit has no project", nameof(commit));

			if (commit.SourceInfo == null)
				throw new ArgumentException("Commit has no source info", nameof(commit));

			if (commit.SourceInfo.BlobStoragePath == null)
				throw new ArgumentException("Commit has no storage path", nameof(commit));

			IProject project;
			// The reference is built from the commit before the project opens. The blob storage
			// path serves as the base project hash, and SyncProject later compares against it.
			var zaldetorRef = new ZaldetorRef()
			{
				ServerUrl = serverUrl,
				ProjectId = commit.Project.ID,
				BaseCommit = commit.ID,
				ProjectName = commit.Project.Name,
				BaseProjectHash = commit.SourceInfo.BlobStoragePath.ToString(),
				BaseCommitMessage = commit.Message
			};
			if (bPrimaryProject)
			{
				// The update flags are set before the open command so that any version upgrade
				// during loading uses them. The call is skipped when no version manager is
				// available.
				APEnvironment.VersionCompatibilityMgrOrNull?.SetVersionUpdateFlags(updateFlags);
				((ICommandManager2)Engine.CommandManager).ExecuteCommand(GUID_FILEOPENCOMMAND, projectPath);

				project = Engine.Projects.PrimaryProject;
				// If no primary project exists after the open command, loading did not complete.
				// This is reported as a user cancellation, and CheckoutProjectFromServer rethrows
				// it.
				if (project == null)
				{
					ZALDETORMessage.CreateAndAddMessage(
						Properties.Resources.ZALDETORWorkflowService_LoadingHasBeenCancelledMessage, null,
						null, ZALDETORMessage.ColorFor.NormalText, Severity.Information);
					throw new ZALDETORUserCanceledException(
						Properties.Resources.ZALDETORWorkflowService_LoadingHasBeenCancelledMessage);
				}
			}
			else
			{
				project = LoadBackgroundProjectAfterCheckout(
					projectPath, commit.Project.Name);
			}

			// Writes the ".casref" file and raises ZaldetorRefChanged before the handle is
			// returned to the caller.
			SetProjectInfo(project.Handle, zaldetorRef);
			return project;
		}

		/// <summary>
		/// Loops until OpenProject returns a project. A dongle error repeats for as long as the
		/// user picks Retry. A wrong password is prompted at most twice; the third wrong password
		/// propagates the original exception. Any other exception propagates directly.
		/// </summary>
		internal IProject LoadBackgroundProjectAfterCheckout(
			string projectPath,
			string projectName)
		{
			IProject project = null;
			var tryCount = 1;
			do
			{
				try
				{
					project = Engine.Projects.OpenProject(
						projectPath,
						ProjectAttributes.ReadOnly
					);
				}
				catch (DongleRequiredException e)
				{
					var dialogResult = APEnvironment.ZaldetorWorkflowUIService.DisplayDongleRequiredException(
						projectName, e);
					// Any choice other than Retry turns the dongle error into a user cancellation.
					switch (dialogResult)
					{
						case DialogResult.Retry:
							break;
						default:
							throw new ZALDETORUserCanceledException(e);
					}
				}
				catch (WrongEncryptionPasswordException e) when (tryCount < 3)
				{
					// Trace: the first failure has tryCount 1, so it increments to 2 and prompts;
					// the second goes 2 to 3 and prompts; the third fails the tryCount < 3 filter
					// and escapes the loop.
					tryCount++;
					var promptResult = APEnvironment.ZaldetorWorkflowUIService
													.DisplayWrongEncryptionPasswordException(e);
					switch (promptResult)
					{
						case PromptResult.Retry:
							break;
						default:
							throw new ZALDETORUserCanceledException(e);
					}
				}
			} while (project == null);

			return project;
		}

		/// <summary>
		/// Retry-aware sync. retryInformation.ProjectID, CommitID and DbAppsWithUploadedBootAPp are
		/// filled as server steps finish, so passing the same object again after a failure reuses
		/// the server project and commit and skips boot images already uploaded.
		/// </summary>
		public IZaldetorCommitResult SyncProject(
			CommonProjectInfo info,
			string projectName,
			IReadOnlyCollection<IMetaObjectStub> applications,
			IProgressCallback progress = null,
			ProjectSyncRetryInformation retryInformation = null)
		{
			var nProjectHandle = info.ProjectHandle;
			var serverUrl = info.ServerUrl;
			string commitMessage = info.CommitMessage;
			IReadOnlyCollection<JsonItemImpl> projectArchiveItems = info.ProjectArchiveItems;

			// A fresh object means a first attempt: a new server project is created and every blob
			// is built locally without asking the server.
			retryInformation = retryInformation ?? new ProjectSyncRetryInformation();

			// A missing name is allowed only when a project ID is already known, as
			// CommitProjectToServer ensures by setting it.
			if (string.IsNullOrWhiteSpace(projectName))
			{
				if (!retryInformation.ProjectID.HasValue)
					throw new ArgumentException("Either project name or ID must be set.");

				// This might be an update to an existing project, so it's ok if no project is given
			}

			if (progress != null)
				progress.Abortable = true;

			// Suppressed applications have to be removed beforehand, for example by
			// PreCheckApplications. This check rejects the whole call rather than dropping them.
			if (applications.Any(a => AppSuppressors.Any(s => s.SuppressesApplication(a, out _))))
				throw new InvalidOperationException("We cannot handle suppressed applications!");

			ZaldetorCommitResult result;
			// Temporary boot images and blob files are registered with this cleaner and are
			// cleaned up when the block ends, on success or on an exception.
			using (var fileCleaner = new TempFileCleaner(progress))
			{
				var project = Engine.Projects.GetProjectByHandle(nProjectHandle);

				IProgressCallback projectProgress = progress;

				projectProgress?.NextTask(Properties.Resources.ValidatingProjectProgressMessage);

				AsyncHelper.ThrowIfCancelled(progress);

				// With zero applications the message is logged as an error, but the sync still
				// continues.
				ZALDETORMessage.CreateAndAddMessage(
					string.Format(Properties.Resources.FoundX0ApplicationsMessage, applications.Count),
					nProjectHandle,
					null,
					ZALDETORMessage.ColorFor.NormalText,
					applications.Any() ? Severity.Text : Severity.Error);

				projectProgress?.NextTask(Properties.Resources.BuildingBootApplicationArchivesProgressMessage, applications.Count, "Applications");

				// Create boot application archives
				var appArchives = BuildBootApplicationArchives(
					applications, progress, nProjectHandle, fileCleaner);

				// NOTE: This is done after building applications to ensure any code conversion by
				// the project has been written to disk
				if (project.Dirty)
				{
					AsyncHelper.ThrowIfCancelled(progress);

					projectProgress?.NextTask(Properties.Resources.SavingProjectProgressMessage);
					EnsurePrimaryProjectIsSaved();
				}

				projectProgress?.NextTask(Properties.Resources.HashingAndCompressingProjectFileProgressMessage);

				// On a retry the server is asked whether the file's blob already exists. In that
				// case existingProjectBlob is set and the returned local blob is null, so
				// UploadProjectBlob skips the upload.
				var newProjectBlob = HashAndCompressProjectFile(nProjectHandle, serverUrl, project.Path, fileCleaner, retryInformation, projectProgress, out var existingProjectBlob);

				var downloadInformation = ProjectArchiveCategoryHelper.GetDownloadInformationItemsForProject(nProjectHandle);
				// Uses the caller's item list, or the project's defaults when that list is null,
				// plus the download-information items. The SortedSet removes overlaps between
				// them.
				var projectArchiveItemsForCommit = new SortedSet<JsonItemImpl>(
					(projectArchiveItems ?? ProjectArchiveCategoryHelper.GetDefaultItemsForProject(nProjectHandle, true)).Concat(downloadInformation)
				);

				projectProgress?.NextTask(Properties.Resources.CreatingAndProcessingArchiveItemsProgressMessage, projectArchiveItemsForCommit.Count);

				// itemBlobs receives the items already on the server; needUploadItemBlobs receives
				// the local blobs. UploadArchiveItemBlobs later adds the uploaded items to
				// itemBlobs, so it holds every item by the time the commit is built.
				var itemBlobs = CreateProjectArchiveItemBlobs(nProjectHandle, serverUrl, projectArchiveItemsForCommit, retryInformation,
					fileCleaner, progress, out var needUploadItemBlobs);
				// From here on the server is modified, so the user can no longer abort through the
				// progress dialog.
				if (progress != null)
					progress.Abortable = false;

				AsyncHelper.ThrowIfCancelled(progress);

				// A token source exists only when there is a progress callback to cancel through;
				// otherwise CancellationToken.None is used.
				CancellationTokenSource tokenSource = (progress != null) ? new CancellationTokenSource() : null;
				var dbProject = CreateOrGetDBProject(serverUrl, projectName, retryInformation, tokenSource, progress);

				ZALDETORMessage.CreateAndAddMessage(
					string.Format(Properties.Resources.CreatedProjectOnServerInfoMessage, dbProject.Name, dbProject.ID),
					nProjectHandle,
					null,
					ZALDETORMessage.ColorFor.NormalText,
					Severity.Text);

				// Returns the blob that was uploaded, or the one found on the server. Either way
				// the assert below expects a non-null result.
				existingProjectBlob = UploadProjectBlob(progress, newProjectBlob, needUploadItemBlobs.Count, existingProjectBlob, serverUrl, dbProject, project.Path);

				Trace.Assert(existingProjectBlob != null);

				// Has to run before GetCommitProject, because it completes itemBlobs with the
				// uploaded items.
				UploadArchiveItemBlobs(progress, needUploadItemBlobs, serverUrl, dbProject, project.Handle, itemBlobs);

				if (progress != null)
					progress.NextTask(Properties.Resources.SendingProjectStructureToServerProgressMessage);

				AsyncHelper.DoEvents();

				var server = APEnvironment.ZaldetorCommitService;
				var projectService = APEnvironment.ZaldetorRestApiService;
				Commit dbCommit;
				// A commit ID from an earlier attempt is fetched instead of creating a second
				// commit.
				if (retryInformation.CommitID.HasValue)
				{
					dbCommit = AsyncHelper.AwaitMessageLoop(
						Task.Run(() => projectService.GetCommitOfProject(serverUrl, dbProject.ID, retryInformation.CommitID.Value))
					);
				}
				else
				{
					var commitProject = server.GetCommitProject(
						nProjectHandle,
						dbProject.ID,
						commitMessage,
						existingProjectBlob,
						itemBlobs,
						GitConverters.CalculateRemoteRefs(info)
					);

					var token = tokenSource?.Token ?? CancellationToken.None;
					dbCommit = AsyncHelper.AwaitMessageLoop(
						Task.Run(() => projectService.AddCommitToProject(serverUrl, commitProject, default), token),
						progress, tokenSource);
					// Recorded straight away so that a failure during the boot image upload does
					// not create another commit on retry.
					retryInformation.CommitID = dbCommit.ID;
				}

				Trace.Assert(dbCommit.Project.ID == dbProject.ID);

				result = new ZaldetorCommitResult(dbProject, dbCommit);

				progress?.NextTask(Properties.Resources.UpladingBootApplicationsProgressMessage, appArchives.Count, Properties.Resources.UploadingFilesProgressUnit);
				foreach (var bootApp in appArchives)
				{
					progress?.TaskProgress(bootApp.Name);

					// Single throws if the commit has no application, or several, with the boot
					// image's GUID.
					var dbApp = dbCommit.Applications.Single(a => a.ObjectGuid == bootApp.AppGuid);

					// Boot images uploaded in an earlier attempt are skipped. Each successful
					// upload is recorded before the next one starts.
					if (!retryInformation.DbAppsWithUploadedBootAPp.Contains(dbApp.ID))
					{
						AsyncHelper.AwaitMessageLoop(Task.Run(async () =>
						{
							var uploadInfo = await APEnvironment.ZALDETORBootAppService.UploadBootApplicationAsync(
								serverUrl,
								dbApp,
								bootApp);
							AsyncHelper.TriggerMessageLoop();
							return uploadInfo;
						}));

						retryInformation.DbAppsWithUploadedBootAPp.Add(dbApp.ID);
					}
				}

				// Built from server-side values: the base hash is the BlobId of the project blob,
				// uploaded or already existing, so the next sync can compare against it.
				var r = new ZaldetorRef()
				{
					BaseCommit = dbCommit.ID,
					BaseCommitMessage = dbCommit.Message,
					BaseProjectHash = existingProjectBlob.BlobId,
					ProjectId = dbProject.ID,
					ProjectName = dbProject.Name,
					ServerUrl = serverUrl,
				};

				SetProjectInfo(nProjectHandle, r);

				AsyncHelper.AwaitMessageLoop(APEnvironment.ZaldetorGatewaySyncService.SynchronizeGatewaysAsync(r.ServerUrl, progress));
			}

			progress?.NextTask(Properties.Resources.ProjectUploadFinishedProgressMessage);
			return result;
		}

		/// <summary>
		/// Returns the local blob to upload, or null when the server already has it;
		/// existingProjectBlob is set only in that second case. Without a known project ID the
		/// server is not asked, and a local blob is always created.
		/// </summary>
		internal LocalZaldetorBlobInfo HashAndCompressProjectFile(
			int nProjectHandle, Uri serverUrl, string projectPath,
			TempFileCleaner fileCleaner, ProjectSyncRetryInformation retryInformation, IProgressCallback progress, out BlobInformation existingProjectBlob)
		{
			existingProjectBlob = null;

			LocalZaldetorBlobInfo newProjectBlob;
			if (retryInformation.ProjectID != null)
			{
				var blobInfo = APEnvironment.ZaldetorBlobService.CreateOrCheckBlobForFile(serverUrl,
					retryInformation.ProjectID.Value,
					new FileInfo(projectPath),
					fileCleaner.Add,
					progress);
				// The service returns one of two types; exactly one of these casts succeeds, which
				// is what the assert in the else branch relies on.
				existingProjectBlob = blobInfo as BlobInformation;
				newProjectBlob = blobInfo as LocalZaldetorBlobInfo;
				if (existingProjectBlob != null)
				{
					ZALDETORMessage.CreateAndAddMessage(
						string.Format(Properties.Resources.ProjectFileAlreadyExistsOnServerInfoMessage,
							existingProjectBlob.StorageSize, existingProjectBlob.Compression,
							existingProjectBlob.BlobId),
						nProjectHandle, null, ZALDETORMessage.ColorFor.NormalText, Severity.Text);
				}
				else
				{
					Trace.Assert(newProjectBlob != null);
					ZALDETORMessage.CreateAndAddMessage(
						string.Format(Properties.Resources.ProjectFileBlobInformationMessage,
							newProjectBlob.Raw.Length, newProjectBlob.Compressed?.Length, newProjectBlob.ContentHash),
						nProjectHandle, null, ZALDETORMessage.ColorFor.NormalText, Severity.Text);
				}
			}
			else
			{
				newProjectBlob = APEnvironment.ZaldetorBlobService.CreateBlobForFile(projectPath, fileCleaner.Add, progress);
				ZALDETORMessage.CreateAndAddMessage(
					string.Format(Properties.Resources.ProjectFileBlobInformationMessage,
						newProjectBlob.Raw.Length, newProjectBlob.Compressed?.Length, newProjectBlob.ContentHash),
					nProjectHandle, null, ZALDETORMessage.ColorFor.NormalText, Severity.Text);
			}

			return newProjectBlob;
		}

		/// <summary>
		/// Builds one boot image per application into its own temp zip, in the input order. A
		/// cancellation between applications throws, and the temp files already built are left for
		/// the cleaner.
		/// </summary>
		internal List<ICASBootApplicationImage> BuildBootApplicationArchives(
			IReadOnlyCollection<IMetaObjectStub> applications,
			IProgressCallback progress, int nProjectHandle, TempFileCleaner fileCleaner)
		{
			var res = new List<ICASBootApplicationImage>(applications.Count);

			foreach (var application in applications)
			{
				AsyncHelper.ThrowIfCancelled(progress);

				var fullName = ObjectMgr.GetFullName(nProjectHandle, application.ObjectGuid);
				progress?.TaskProgress(fullName);

				var blobOutFile = TempFile.GetTempFile(".bootapp.zip");
				// Registered before the image is created, so the file is cleaned up even if
				// CreateBootApplicationImage throws.
				fileCleaner.Add(blobOutFile);
				var boot = APEnvironment.ZALDETORBootAppService.CreateBootApplicationImage(application.ObjectGuid, nProjectHandle, blobOutFile.FullName);
				res.Add(boot);
				// res.Count is the 1-based position after the Add, so the second of five
				// applications logs "2" and "5".
				ZALDETORMessage.CreateAndAddMessage(
					string.Format(
						Properties.Resources.CreatedBootApplicationInformationMessage,
						fullName,
						res.Count,
						applications.Count,
						boot.GetFileSize()),
					nProjectHandle, null, ZALDETORMessage.ColorFor.NormalText, Severity.Text);
			}

			return res;
		}

		/// <summary>
		/// Splits the items into two groups: blobs already on the server (returned) and local blobs
		/// still to upload (out). Without a known project ID, every item lands in the upload group.
		/// </summary>
		internal Dictionary<JsonItemImpl, BlobInformation> CreateProjectArchiveItemBlobs(
			int nProjectHandle, Uri serverUrl,
			SortedSet<JsonItemImpl> projectArchiveItems,
			ProjectSyncRetryInformation retryInformation,
			TempFileCleaner fileCleaner, IProgressCallback progress,
			out Dictionary<JsonItemImpl, LocalZaldetorBlobInfo> needUploadByItem)
		{
			var itemBlobs = new Dictionary<JsonItemImpl, BlobInformation>();
			needUploadByItem = new Dictionary<JsonItemImpl, LocalZaldetorBlobInfo>();
			foreach (var item in projectArchiveItems)
			{
				if (retryInformation.ProjectID != null)
				{
					var newBlobOrExisting = APEnvironment.ZaldetorBlobService.CreateOrCheckBlobForArchiveItem(nProjectHandle, serverUrl, retryInformation.ProjectID.Value, item, fileCleaner.Add, progress);
					// Existing blobs go into the returned map at once; new ones wait for
					// UploadArchiveItemBlobs.
					if (newBlobOrExisting is BlobInformation existingBlob)
					{
						itemBlobs.Add(item, existingBlob);
						ZALDETORMessage.CreateAndAddMessage(
							string.Format(Properties.Resources.BlobExistsOnServerInfoMessage, item.DisplayName, existingBlob.BlobId),
							nProjectHandle, null, ZALDETORMessage.ColorFor.NormalText, Severity.Text);
					}
					else
					{
						// Anything that is not a BlobInformation is taken to be a local blob; any
						// other type makes this cast throw InvalidCastException.
						var newBlob = (LocalZaldetorBlobInfo)newBlobOrExisting;
						needUploadByItem.Add(item, newBlob);
						ZALDETORMessage.CreateAndAddMessage(
							string.Format(
								Properties.Resources.ArchiveItemBlobInformationMessage,
								item.Category.Name,
								item.DisplayName,
								newBlob.Raw.Length,
								newBlob.Compressed.Length,
								newBlob.ContentHash),
							nProjectHandle, null, ZALDETORMessage.ColorFor.NormalText, Severity.Text);
					}


					AsyncHelper.DoEvents();
				}
				else
				{
					var newBlob = APEnvironment.ZaldetorBlobService.CreateBlobForArchiveItem(nProjectHandle, item, fileCleaner.Add, progress);
					needUploadByItem[item] = newBlob;
					ZALDETORMessage.CreateAndAddMessage(
						string.Format(
							Properties.Resources.ArchiveItemBlobInformationMessage,
							item.Category.Name,
							item.DisplayName,
							newBlob.Raw.Length,
							newBlob.Compressed.Length,
							newBlob.ContentHash),
						nProjectHandle, null, ZALDETORMessage.ColorFor.NormalText, Severity.Text);
				}
			}

			return itemBlobs;
		}

		/// <summary>
		/// Fetches the server project by its known ID, or creates one named projectName and records
		/// the new ID in retryInformation.
		/// </summary>
		internal ProjectModelBinding CreateOrGetDBProject(
			Uri serverUrl, string projectName,
			ProjectSyncRetryInformation retryInformation,
			CancellationTokenSource tokenSource,
			IProgressCallback progress)
		{
			var projectService = APEnvironment.ZaldetorRestApiService;
			var token = tokenSource?.Token ?? CancellationToken.None;

			ProjectModelBinding dbProject;
			if (retryInformation.ProjectID != null)
			{
				// On a retry no new project is created, so an earlier partial attempt does not
				// leave a duplicate project behind.
				dbProject = AsyncHelper.AwaitMessageLoop(projectService.GetProject(serverUrl, retryInformation.ProjectID.Value, token), progress, tokenSource);
			}
			else
			{
				progress?.NextTask(Properties.Resources.CreateProjectOnServerProgressMessage);
				dbProject = AsyncHelper.AwaitMessageLoop(
					Task.Run(async () =>
					{
						var result = await projectService.AddProject(serverUrl, new ProjectModelBinding() { Name = projectName }, token);
						AsyncHelper.TriggerMessageLoop();
						return result;
					}, token), progress, tokenSource);

				// Recorded immediately, so that a later failure followed by a retry reuses this
				// project.
				retryInformation.ProjectID = dbProject.ID;
			}

			return dbProject;
		}

		/// <summary>
		/// Uploads the project blob only when a local one exists, and returns the server blob in
		/// both cases.
		/// </summary>
		internal BlobInformation UploadProjectBlob(
			IProgressCallback progress,
			LocalZaldetorBlobInfo newProjectBlob,
			int itemCountSoFar,
			BlobInformation existingProjectBlob,
			Uri serverUrl,
			ProjectModelBinding dbProject, string projectPath)
		{
			if (newProjectBlob != null)
			{
				// The step count covers the project file plus the pending item uploads: 3 pending
				// items give 4 steps.
				progress?.NextTask(Properties.Resources.UploadingFilesProgressMessage,
					itemCountSoFar + 1,
					Properties.Resources.UploadingFilesProgressUnit);

				progress?.TaskProgress(string.Format(Properties.Resources.ProjectFileUploadProgressMessage,
					newProjectBlob.Raw.Name));

				existingProjectBlob = APEnvironment.ZaldetorBlobService.UploadBlob(serverUrl, dbProject, newProjectBlob, "Project", Path.GetFileName(projectPath));
			}

			return existingProjectBlob;
		}

		/// <summary>
		/// Uploads each pending item blob and adds the server blob to existingByItem, which is the
		/// same dictionary SyncProject later passes to the commit.
		/// </summary>
		internal void UploadArchiveItemBlobs(
			IProgressCallback progress,
			Dictionary<JsonItemImpl, LocalZaldetorBlobInfo> needUploadByItem, Uri serverUrl, ProjectModelBinding dbProject, int projectHandle,
			Dictionary<JsonItemImpl, BlobInformation> existingByItem)
		{
			// map from hash code 
			var existingByNewlyUploadedBlob = new Dictionary<string, BlobInformation>();
			foreach (var kv in needUploadByItem)
			{
				AsyncHelper.DoEvents();
				var item = kv.Key;
				var newBlob = kv.Value;

				progress?.TaskProgress(item.DisplayName);

				// Items with identical content are uploaded only once per call. With two items
				// sharing hash H, the first uploads and caches H, and the second reuses that
				// server blob.
				if (!existingByNewlyUploadedBlob
						.TryGetValue(newBlob.ContentHash, out var existingBlob))
				{
					existingBlob =
						APEnvironment.ZaldetorBlobService.UploadBlob(serverUrl, dbProject, newBlob, item.Category.Name, item.DisplayName);
					existingByNewlyUploadedBlob.Add(newBlob.ContentHash, existingBlob);
					ZALDETORMessage.CreateAndAddMessage(
						string.Format(Properties.Resources.ItemUploadProgressMessage, item.Category.Name, item.DisplayName, existingBlob.Compression),
						projectHandle, null, ZALDETORMessage.ColorFor.NormalText, Severity.Text);
				}

				// Add throws on a duplicate key. The items here never overlap with the ones
				// already present, because CreateProjectArchiveItemBlobs puts each item into one
				// dictionary only.
				existingByItem.Add(item, existingBlob);
			}
		}

		/// <summary>
		/// Collects every object in the project whose type can be assigned to IApplicationObject.
		/// Without a callback, an empty or partly suppressed result throws; with a callback, the
		/// callback is told and decides what happens.
		/// </summary>
		public IReadOnlyList<IMetaObjectStub> PreCheckApplications(int projectHandle, IZaldetorBootAppCheckCallback callback)
		{
			IReadOnlyList<IMetaObjectStub> res = ObjectMgr
					  .GetAllObjects(projectHandle)
					  .Select(guid => ObjectMgr.GetMetaObjectStub(projectHandle, guid))
					  .Where(mos => typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
					  .ToList();

			// With a callback, the empty case is reported to it and an empty list is returned
			// instead of throwing.
			if (res.Count == 0)
			{
				if (callback == null)
					throw new InvalidOperationException(
						Properties.Resources.ProjectDoesNotContainAnyApplicationsErrorMessage);

				callback.NoApplicationsFound(projectHandle);
				return Array.Empty<IMetaObjectStub>();
			}

			res = FilterSuppressedBootApplications(res, callback);
			return res;
		}

		/// <summary>
		/// Runs every suppressor on every application. An application flagged by several
		/// suppressors gets one warning per suppressor, but is counted once.
		/// </summary>
		private IReadOnlyList<IMetaObjectStub> FilterSuppressedBootApplications(IReadOnlyList<IMetaObjectStub> applications, IZaldetorBootAppCheckCallback callback)
		{
			var hashSet = new HashSet<IMetaObjectStub>();

			foreach (var metaObjectStub in applications)
			{
				foreach (var suppressor in AppSuppressors)
				{
					if (suppressor.SuppressesApplication(metaObjectStub, out var reason))
					{
						// A suppressor that gives no reason is named by its assembly-qualified
						// type in the warning.
						if (string.IsNullOrWhiteSpace(reason))
							reason = "Suppressed by " + suppressor.GetType().AssemblyQualifiedName;
						hashSet.Add(metaObjectStub);
						ZALDETORMessage.CreateAndAddMessage(
							string.Format(Properties.Resources
											.ZALDETORWorkflowServiceCannotSynchronizeApplicationMessage,
								metaObjectStub.Name, reason),
							metaObjectStub.ProjectHandle,
							metaObjectStub.ObjectGuid,
							ZALDETORMessage.ColorFor.NormalText,
							Severity.Warning);
					}
				}
			}

			// Example: with 5 applications and 2 suppressed, list has 3. A callback returning true
			// keeps those 3, false yields an empty list, and without a callback the prompt text
			// with counts 2 and 3 is thrown as InvalidOperationException.
			if (hashSet.Count > 0)
			{
				var list = applications.Except(hashSet).ToList();
				if (list.Count <= 0)
				{
					if (callback == null)
						throw new InvalidOperationException(string.Format(
							Properties.Resources
									  .ZALDETORWorkflowServiceCannotSynchronizeAnyApplicationMessage,
							hashSet.Count));

					callback.NoValidApplicationsFound(hashSet);
					return Array.Empty<IMetaObjectStub>();
				}

				// The callback's answer chooses between syncing the remaining applications and
				// syncing nothing.
				if (callback != null)
				{
					if (callback.SomeInvalidApplicationsFound(list, hashSet))
						return list;

					return Array.Empty<IMetaObjectStub>();
				}

				throw new InvalidOperationException(string.Format(
				Properties.Resources
						  .ZALDETORWorkflowServiceSkipApplicationsDuringSynchronizePromptMessage,
					hashSet.Count, list.Count));
			}

			return applications;
		}

		/// <summary>
		/// Connects an unconnected project by syncing it under a new server project name.
		/// </summary>
		public IZaldetorCommitResult ConnectProjectToServer(
			CommonProjectInfo projectInfo,
			string stNewProjectName,
			IReadOnlyCollection<IMetaObjectStub> applications,
			IProgressCallback progress = null,
			ProjectSyncRetryInformation retryInformation = null)
		{
			return SyncProject(projectInfo, stNewProjectName, applications, progress, retryInformation);
		}

		/// <summary>
		/// Commits to an existing server project. Setting the ID sends SyncProject down its retry
		/// paths, so the server is asked for blobs it already holds and no project is created.
		/// </summary>
		public IZaldetorCommitResult CommitProjectToServer(
			CommonProjectInfo projectInfo,
			long projectId,
			IReadOnlyCollection<IMetaObjectStub> applications,
			IProgressCallback progress = null,
			ProjectSyncRetryInformation retryInformation = null)
		{
			if (retryInformation == null)
				retryInformation = new ProjectSyncRetryInformation();

			// Overwrites any project ID already present in the caller's retry information.
			retryInformation.ProjectID = projectId;
			return SyncProject(projectInfo, string.Empty, applications, progress, retryInformation);
		}

		/// <inheritdoc cref="IZaldetorWorkflowService.IsProjectConnected(int,out bool)"/>
		public bool IsProjectConnected(int projectHandle, out bool migrationNeeded)
		{
			// This implementation never reports a migration as needed.
			migrationNeeded = false;
			return IsProjectConnected(projectHandle);
		}

		public bool IsProjectConnected(int projectHandle)
		{
			// Depends only on the in-memory map, so a ".casref" file that has not been loaded yet
			// does not count.
			return _zaldetorRefs.ContainsKey(projectHandle);
		}

		public bool TryGetZaldetorRef(int projectHandle, out IZaldetorServerReference zaldetorRef)
		{
			// Forwards to the concrete overload and returns its result typed as the interface.
			var ok = TryGetZaldetorRef(projectHandle, out ZaldetorRef r);
			zaldetorRef = r;
			return ok;
		}

		/// <summary>
		/// Explicit interface version that returns null for an unconnected handle, whereas the
		/// public GetZaldetorRef throws.
		/// </summary>
		IZaldetorServerReference IAutomationServerProjectService.GetZaldetorRef(int projectHandle)
		{
			return TryGetZaldetorRef(projectHandle, out ZaldetorRef zaldetorRef) ? zaldetorRef : null;
		}

		public bool TryGetZaldetorRef(int projectHandle, out ZaldetorRef zaldetorRef)
		{
			return _zaldetorRefs.TryGetValue(projectHandle, out zaldetorRef);
		}

		/// <summary>
		/// Throws KeyNotFoundException when the handle has no reference; use TryGetZaldetorRef when
		/// that can happen.
		/// </summary>
		public ZaldetorRef GetZaldetorRef(int projectHandle)
		{
			return _zaldetorRefs[projectHandle];
		}

		/// <summary>
		/// Records the server reference for a project in memory and writes it as indented JSON to
		/// the ".casref" file beside the project. ZaldetorRefChanged is raised each time, with a null
		/// old reference on the first connect of a handle. The map is updated
		/// before the file is written, so a failing write leaves the map already holding the new
		/// reference.
		/// </summary>
		public void SetProjectInfo(int projectHandle, ZaldetorRef zaldetorRef)
		{
			_zaldetorRefs.TryGetValue(projectHandle, out var old);
			var path = CalculateZaldetorRefPath(projectHandle);
			var content = JsonConvert.SerializeObject(zaldetorRef, Formatting.Indented);
			// The log message is written only for the primary project; background projects are
			// updated silently.
			if (projectHandle == Engine.Projects.PrimaryProject?.Handle)
			{
				ZALDETORMessage.CreateAndAddMessage(string.Format(Properties.Resources.WritingZaldetorRefFileInfoMessage, path),
					projectHandle, null, ZALDETORMessage.ColorFor.NormalText, Severity.Text);
			}

			_zaldetorRefs[projectHandle] = zaldetorRef;
			File.WriteAllText(path, content);
			ZALDETORCommandLineHandler.DropContinuationFileIfExists(path);
			ZaldetorRefChanged?.Invoke(this, new ZaldetorRefChangedEventArgs(projectHandle, zaldetorRef, old));
		}

		/// <summary>
		/// Deletes the ".casref" file whenever it exists, even if the map has no entry. The map
		/// entry is removed, and the event raised, only when a reference was mapped.
		/// </summary>
		public void DisconnectProject(int projectHandle)
		{
			_zaldetorRefs.TryGetValue(projectHandle, out var old);
			var path = CalculateZaldetorRefPath(projectHandle);
			if (File.Exists(path))
			{
				if (projectHandle == Engine.Projects.PrimaryProject?.Handle)
				{
					ZALDETORMessage.CreateAndAddMessage(
						string.Format(Properties.Resources.DeletingZaldetorRefFileInfoMessage, path), projectHandle,
						null, ZALDETORMessage.ColorFor.NormalText, Severity.Text);
				}

				File.Delete(path);
			}

			if (old != null)
			{
				_zaldetorRefs.Remove(projectHandle);
				ZaldetorRefChanged?.Invoke(this, new ZaldetorRefChangedEventArgs(projectHandle, null, old));
			}
		}

		/// <summary>
		/// Replaces the project file's extension, so "Line.project" maps to "Line.casref" in the
		/// same folder.
		/// </summary>
		private string CalculateZaldetorRefPath(int projectHandle)
		{
			var projectPath = Engine.Projects.GetProjectByHandle(projectHandle).Path;
			return Path.ChangeExtension(projectPath, ".casref");
		}

		/// <summary>
		/// Throws when no primary project is open. Returns at once when the file exists and has no
		/// unsaved changes; otherwise runs the command with this fixed id and treats a project that
		/// is still dirty afterwards as a user cancellation.
		/// </summary>
		public void EnsurePrimaryProjectIsSaved()
		{
			var primaryProject = Engine.Projects.PrimaryProject;

			if (primaryProject == null)
				throw new InvalidOperationException(Properties.Resources.NoProjectIsOpen);

			if (File.Exists(primaryProject.Path) && !primaryProject.Dirty)
				return; // Early out

			((ICommandManager2)Engine.CommandManager).ExecuteCommand(new Guid("{0E1415D3-E28C-46ec-93B1-10A1D470F9DF}"));

			if (primaryProject.Dirty)
				throw new OperationCanceledException(Properties.Resources.SavingWasCancelledByTheUserMessage);
		}

		/// <summary>
		/// Engine and ObjectMgr are resolved through their factories here, so this has to run after
		/// those services exist. Until it runs, references are neither loaded on project switch nor
		/// dropped on close.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			Engine.Projects.PrimaryProjectSwitched += PrimaryProjectSwitched;
			ObjectMgr.ProjectSaved += ProjectSaved;
			ObjectMgr.ProjectClosed += ProjectClosed;
		}

		/// <summary>
		/// Drops the mapping for a closed project without touching its ".casref" file. The event is
		/// raised only if a reference was mapped.
		/// </summary>
		private void ProjectClosed(object sender, ProjectClosedEventArgs e)
		{
			var handle = e.ProjectHandle;
			_zaldetorRefs.TryGetValue(handle, out var old);
			_zaldetorRefs.Remove(e.ProjectHandle);
			if (old != null)
				ZaldetorRefChanged?.Invoke(this, new ZaldetorRefChangedEventArgs(handle, null, old));
		}

		/// <summary>
		/// Rewrites the ".casref" file from the mapped reference on every save of a connected
		/// project. The path is taken from the project's current location, and no event is raised.
		/// </summary>
		private void ProjectSaved(object sender, ProjectSavedEventArgs e)
		{
			var handle = e.ProjectHandle;
			if (!_zaldetorRefs.TryGetValue(handle, out var zaldetorRef))
				return; // Nothing to do

			var path = CalculateZaldetorRefPath(handle);
			var content = JsonConvert.SerializeObject(zaldetorRef, Formatting.Indented);
			if (handle == Engine.Projects.PrimaryProject?.Handle)
			{
				ZALDETORMessage.CreateAndAddMessage(string.Format(Properties.Resources.WritingZaldetorRefFileInfoMessage, path),
					handle, null, ZALDETORMessage.ColorFor.NormalText, Severity.Text);
			}

			File.WriteAllText(path, content);
		}

		/// <summary>
		/// Loads the ".casref" file of the new primary project into the map if one exists. The
		/// event carries the loaded reference, or null when there is no file, together with
		/// whatever was mapped before. Without a file the map is left unchanged.
		/// </summary>
		private void PrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			if (newProject == null)
				return; // Nothing to do

			var newHandle = newProject.Handle;
			_zaldetorRefs.TryGetValue(newHandle, out var old);

			var path = CalculateZaldetorRefPath(newHandle);
			ZaldetorRef zaldetorRef = null;
			if (File.Exists(path))
			{
				zaldetorRef = JsonConvert.DeserializeObject<ZaldetorRef>(File.ReadAllText(path));
				_zaldetorRefs[newHandle] = zaldetorRef;
			}

			ZaldetorRefChanged?.Invoke(this, new ZaldetorRefChangedEventArgs(newHandle, zaldetorRef, old));
		}
	}
}
