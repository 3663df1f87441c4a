/*
 * Decides whether a project file from a selected commit can be opened here by passing it to an
 * optional project inspection service, which is reached only through reflection and dynamic calls.
 * CheckCompatibility first validates the continuation info and returns true at once when the
 * service or the installer is missing. Otherwise it makes sure the local file matches the commit's
 * blob hash, downloading it if not, builds command-line arguments and inspects the file. When the
 * service lacks IProjectInspectionService2, a fallback loads the project detached to read its
 * profile, creating a temporary primary project if none is open, and cleans both up afterwards.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
// using _3S.ElreVia.Core.Messaging; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Core.Objects;
using Newtonsoft.Json;
using ELREVIA.ZALDETOR.Connector.Plugin.Data;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.InstallerIntegration;
using System.CodeDom.Compiler;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
	[TypeGuid("{F92206E1-7844-4CF5-A9B6-49A70949ABC4}")]
	internal class ProjectInspectionHelper: IProjectInspectionHelper
	{
		/// <summary>
		/// Name used for the temporary file and the temporary folder requested in the fallback
		/// inspection.
		/// </summary>
		internal const string PROJECT_INSPECTION = "ProjectInspection";

		// Wraps access to ELREVIA.InstallerIntegration.IProjectInspectionService
		// without requiring ELREVIA 3.4 to have the installer integration assembly installed
		// or requiring ELREVIA >= 3.4 SP 16 Patch 4 to have the
		// ELREVIA.InstallerIntegration.IProjectInspectionService2 interface.

		internal interface IProjectInspectionServiceWrapper
		{
			/// <summary>
			/// True only when an instance exists and its runtime type implements
			/// IProjectInspectionService2 in the installer-integration namespace;
			/// CheckCompatibility then calls Inspect directly instead of the fallback.
			/// </summary>
			bool HasSp16FallbackFix { get; }
			bool HasInstance { get; }
			bool Inspect(Stream projectStream, string projectFilename = null, params string[] commandLineArguments);
			bool IsPriorSP17(Profile profile);
		}

		/// <summary>
		/// Forwards calls to an untyped service object through dynamic dispatch, so no compile-time
		/// reference to the service's interfaces is needed; with no instance, a dynamic call would
		/// throw, so callers check HasInstance first.
		/// </summary>
		internal class ProjectInspectionServiceWrapper: IProjectInspectionServiceWrapper
		{
			private readonly object _instance;

			public bool HasSp16FallbackFix { get; }
			public bool HasInstance { get; }

			internal ProjectInspectionServiceWrapper(object instance)
			{
				_instance = instance;
				HasInstance = !ReferenceEquals(_instance, null);

				HasSp16FallbackFix = HasInstance && CheckForSp16FallbackFix(instance);
			}

			private static bool CheckForSp16FallbackFix(object instance)
			{
				// Looks the interface up by full name on the runtime type; no match gives null and
				// therefore false.
				var interfaceType = instance.GetType().GetInterface("ELREVIA.InstallerIntegration.IProjectInspectionService2");
				return (interfaceType != null && interfaceType.Namespace == "ELREVIA.InstallerIntegration");
			}

			public bool Inspect(Stream projectStream, string projectFilename = null, params string[] commandLineArguments)
			{
				// ReSharper disable once PossibleNullReferenceException
				// not possible at runtime because HasInstance checked
				dynamic castInstance = _instance;
				return castInstance.Inspect(projectStream, projectFilename, commandLineArguments);
			}

			public bool IsPriorSP17(Profile profile)
			{
				// ReSharper disable once PossibleNullReferenceException
				// not possible at runtime because HasInstance checked
				dynamic castInstance = _instance;
				return castInstance.IsPriorSP17(profile);
			}

			public static IProjectInspectionServiceWrapper Wrap(object piService)
			{
				// An object that already implements the wrapper interface passes through unchanged
				// instead of being wrapped again; null becomes a wrapper with HasInstance false.
				if (piService is IProjectInspectionServiceWrapper original)
				{
					return original;
				}
				return new ProjectInspectionServiceWrapper(piService);
			}
		}

		private readonly IZaldetorBlobService _zaldetorBlobService;
		private readonly IProjectInspectionServiceWrapper _piServiceWrapper;
		private readonly IInstallerService _installerServiceOrNull;
		private readonly IEngine10 _engine;
		private readonly IObjectManager16 _objectMgr;

		private readonly IZaldetorCommandLineHandler _commandLineHandler;

		/// <summary>
		/// Takes every dependency from APEnvironment; if the inspection service cannot be created,
		/// the wrapper reports no instance and the compatibility check is unavailable.
		/// </summary>
		[ExcludeFromCodeCoverage]
		public ProjectInspectionHelper() :
			this(
				APEnvironment.ZaldetorBlobService,
				APEnvironment.Engine,
				APEnvironment.ObjectMgr,
				APEnvironment.TryCreateInstance(new Guid("{64334B66-5DF9-41D8-8E93-2D9E025A2EDC}")), // ELREVIA.InstallerIntegration.Services.ProjectInspectionService
				APEnvironment.InstallerServiceOrNull,
				APEnvironment.ZaldetorCommandLineHandler
			)
		{
		}

		internal ProjectInspectionHelper(
			IZaldetorBlobService zaldetorBlobService,
			IEngine10 engine,
			IObjectManager16 objectMgr,
			object projectInspectionServiceOrNull,
			IInstallerService installerServiceOrNull,
			IZaldetorCommandLineHandler commandLineHandler
		)
		{
			_zaldetorBlobService = zaldetorBlobService;
			_engine = engine;
			_objectMgr = objectMgr;
			_piServiceWrapper = ProjectInspectionServiceWrapper.Wrap(projectInspectionServiceOrNull);
			_installerServiceOrNull = installerServiceOrNull;
			_commandLineHandler = commandLineHandler;
		}

		/// <summary>
		/// Needs both the inspection service and an installer reporting IsInstallerAvailable; a
		/// null installer service makes the comparison false.
		/// </summary>
		public bool CompatibilityCheckIsAvailable =>
			_piServiceWrapper.HasInstance &&
			_installerServiceOrNull?.IsInstallerAvailable == true;

		/// <summary>
		/// Argument errors are thrown before availability is tested, so bad input fails even when
		/// no check would run. Returns the inspection result, or true when no check can run; it may
		/// download the project to checkoutInfo.ProjectPath and it sets ProjectFileAlreadyExists.
		/// </summary>
		public bool CheckCompatibility(ZaldetorCommandLineContinuationInfo continuationInfo, IProgressCallback progress, Action doEventsCallback = null)
		{
			if (continuationInfo == null)
			{
				throw new ArgumentNullException(nameof(continuationInfo));
			}

			var checkoutInfo = continuationInfo.CheckoutInfo;
			if (checkoutInfo == null)
			{
				throw new ArgumentException("No checkout info present", nameof(continuationInfo));
			}
			var selectedCommit = checkoutInfo.SelectedCommit;
			if (selectedCommit == null)
			{
				throw new ArgumentException("No commit present", nameof(continuationInfo));
			}
			if (selectedCommit.Project == null)
			{
				throw new ArgumentException("Commit has no project", nameof(continuationInfo));
			}
			if (selectedCommit.SourceInfo == null)
			{
				throw new ArgumentException("Commit has no source info", nameof(continuationInfo));
			}
			if (selectedCommit.SourceInfo.BlobStoragePath == null)
			{
				throw new ArgumentException("Commit has no storage path", nameof(continuationInfo));
			}
			if (!CompatibilityCheckIsAvailable)
			{
				return true;
			}

			var projectPath = checkoutInfo.ProjectPath;

			progress?.NextTask(Properties.Resources.DownloadingProjectFileProgressMessage, -1, "");

			var hash = selectedCommit.SourceInfo.BlobStoragePath.ToString();
			// The blob storage path string serves as the expected hash, so an existing file whose
			// hash matches is reused and only a missing or differing file is downloaded.
			if (!File.Exists(projectPath) ||
				hash != _zaldetorBlobService.HashFile(new FileInfo(projectPath)))
			{
				_zaldetorBlobService.DownloadBlob(
					checkoutInfo.ServerUrl,
					selectedCommit.Project.ID,
					hash,
					projectPath,
					progress
				);
			}

			// Set before the handler is called, so the continuation info it receives already
			// carries the flag.
			continuationInfo.CheckoutInfo.ProjectFileAlreadyExists = true;
			var commandLineArguments = _commandLineHandler.WriteInfoAndCreateCommandLineArguments(
				projectPath, continuationInfo);


			progress?.NextTask(Properties.Resources.InspectingProjectForCompatibility, -1, "");

			doEventsCallback?.Invoke();

			// The stream is read-only and shared for reading, and it is disposed once either
			// inspection path returns.
			using (var fileStream = File.Open(projectPath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				if (_piServiceWrapper.HasSp16FallbackFix)
				{
					return _piServiceWrapper.Inspect(fileStream, projectPath, commandLineArguments);
				}

				// fallback for ELREVIA prior to 3.5 SP 16 Patch 4 which haven't got the CDS-78445 fix

				return InspectFallbackBeforeCDS78445(fileStream, projectPath, commandLineArguments);
			}
		}

		/// <summary>
		/// Ensures a primary project exists, loads the target detached to read its profile, and
		/// returns true when IsPriorSP17 accepts that profile. Otherwise it closes the detached
		/// load and runs Inspect on a fresh stream. The finally block undoes every temporary step
		/// whether the method returns or throws.
		/// </summary>
		private bool InspectFallbackBeforeCDS78445(
			Stream projectStream, string projectPath, string[] continuationArgs
		)
		{
			IProject primaryProject = null;
			string primaryProjectStorePath = null;
			// -1 means no detached project was loaded; both close checks rely on it.
			int detachedProjectHandle = -1;

			try
			{
				if (_engine.Projects.PrimaryProject == null)
				{
					// CheckProjectCompatibility requires a primary project, so make one
					primaryProjectStorePath = _engine.TemporaryFileService.GetTempFile(PROJECT_INSPECTION, ".project");
					// Read-only and stored in a temp file, so it only meets the primary-project
					// requirement; finally closes it and deletes the file.
					primaryProject = _engine.Projects.CreateProject(
						Path.GetDirectoryName(primaryProjectStorePath),
						Path.GetFileName(primaryProjectStorePath),
						new[]
						{
							ProjectAttributes.Primary,
							ProjectAttributes.ProvidesLanguageModel,
							ProjectAttributes.ReadOnly
						}
					);
				}

				// CheckProjectCompatibility checks if loaded; if not it assumes the loop body uninstalled an Installer
				// Therefore load it in
				detachedProjectHandle = _objectMgr.LoadProject(
					projectStream, projectPath, _engine.TemporaryFileService.GetTempFolder(PROJECT_INSPECTION));

				_objectMgr.GetProfile(detachedProjectHandle, out var profile, out _);
				// if the project being checked is prior SP 17, we must be ELREVIA 3.4 and the project will load successfully,
				// so assume it is all fine
				if (_piServiceWrapper.IsPriorSP17(profile))
				{
					return true;
				}

				// unload now that we know it is >= SP 17, for compatibility with ELREVIA <= SP 16 Patch 3
				if (detachedProjectHandle >= 0 && _objectMgr.ExistsProject(detachedProjectHandle))
				{
					_objectMgr.CloseProject(detachedProjectHandle);
				}
				// Opened afresh instead of reusing projectStream, which LoadProject already
				// received, so Inspect reads its own stream.
				using (var fileStream = File.Open(projectPath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					return _piServiceWrapper.Inspect(fileStream, projectPath, continuationArgs);
				}
			}
			finally
			{
				primaryProject?.Close();
				if (primaryProjectStorePath != null && File.Exists(primaryProjectStorePath))
				{
					File.Delete(primaryProjectStorePath);
				}
				// Covers the early true return and any exception before the explicit close;
				// ExistsProject keeps an already closed project from being closed twice.
				if (detachedProjectHandle >= 0 && _objectMgr.ExistsProject(detachedProjectHandle))
				{
					_objectMgr.CloseProject(detachedProjectHandle);
				}
			}

		}
	}
}
