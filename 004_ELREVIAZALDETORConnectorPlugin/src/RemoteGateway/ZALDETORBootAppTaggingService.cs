/*
 * Watches application downloads and, when a download writes a boot application to a PLC reached
 * through a ZaldetorGatewayDriver gateway of a connected primary project, queues a record keyed by
 * app GUID, server URL and PLC id. The queue is drained on the Windows Forms idle event, which is
 * subscribed when a record lands in an empty queue and unsubscribed when draining leaves it empty.
 * The idle handler reads each PLC from the server, pre-checks the project's applications and shows
 * a commit dialog with matching commits. It then commits the project or reuses a chosen commit,
 * and patches each selected installed PLC with its application id, optionally closing debug
 * sessions. Running script commands suppress queuing, and switching the primary project empties
 * the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.PLC;
using ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.AutomationServerCommon.Utils;
using ELREVIA.ZALDETOR.Connector.Plugin.Base;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Views;

namespace ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway
{
	/// <summary>
	/// Service that handles tagging automatically boot applications when a local download occurs.
	/// </summary>
	[SystemInterface("ELREVIA.ZALDETOR.Connector.Plugin.Services.ZaldetorBootAppTaggingService")]
	[TypeGuid("{14F1BDAD-7335-4FB9-B496-FF8FE73EE3D8}")]
	public class ZALDETORBootAppTaggingService : ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Pending downloads waiting for the idle handler; a later download of the same app to the
		/// same PLC on the same server overwrites the earlier entry. The dictionary is also the
		/// lock object, taken by the download handler, the project switch handler and
		/// CheckForDownloadsToSynchronize.
		/// </summary>
		private readonly Dictionary<BootAppDownloadInfo.KeyStruct, BootAppDownloadInfo> _downloadedApplications = new Dictionary<BootAppDownloadInfo.KeyStruct, BootAppDownloadInfo>();

		/// <summary>
		/// Guids of commands of scripts within ELREVIA that should not be intercepted and synced to server.
		/// </summary>
		private static readonly HashSet<Guid> ScriptCommandGuids = new HashSet<Guid>
		{
			new Guid("{974E36D0-D2ED-4dcc-9505-2E4F2FB9C70D}"),
			new Guid("{D5D3F463-E55C-4C4E-B557-E56BEB397207}"),
			new Guid("{747A61D0-23B7-4D36-86E8-D40BE44756BD}"),
			new Guid("{133280DF-960A-4EC7-B767-E4D562515ED0}"),
			new Guid("{58AF3C0B-9FF8-4E3B-BA41-32E3134B1D1A}"),
			new Guid("{53F7102B-1B30-4540-B848-BE06DF03B179}"),
			new Guid("{E287D6B7-9E9B-4DB2-88BE-101CFF9C1D3F}"),
			new Guid("{2817FD46-E7F6-43CC-A4E2-3DED0B0BF4FE}"),
			new Guid("{A841F175-9C71-4206-857B-07EDDCA0AB9A}"),
			new Guid("{16895BB3-B3FA-4CEC-8CA8-184312C210F4}"),
			new Guid("{F1B3B408-F152-4EA4-A504-8405CDFE73E1}"),
			new Guid("{D53E26F4-DAE3-460B-9A05-BE4B6D89D70C}"),
			new Guid("{58301487-E584-47D8-BE33-1B61298C6CB5}"),
			new Guid("{C2712D76-7B36-41F1-AC7A-28CA2FEDCC28}"),
			new Guid("{3BD716D8-22E3-412D-8907-EF769DC637D7}"),
			new Guid("{4819C37A-FEC8-4195-BB13-6DC3FA3E5322}"),

			new Guid("{D355A0EA-D59E-4C1E-8424-0697C9974A04}"),
			new Guid("{EA88FF69-1E93-446D-A4DB-58718B3F507C}"),
			new Guid("{AC633E0F-4B35-4BA7-9397-C17DAE2FAB17}"),
			new Guid("{B0B9CA45-B3A2-43BE-AABA-FFE94DBCB67F}"),
			new Guid("{0E6DDC68-3C42-41B6-9D09-74BD95B46912}"),
			new Guid("{A49611F9-5849-4207-8B30-42EDB411FC8C}"),
			new Guid("{CF8F02CD-5116-4D79-BE09-F3421E2A7157}"),
			new Guid("{0A0EFE72-FBC8-4100-9355-AAB9E39275CF}"),
			new Guid("{E59343CE-24EA-4FE9-B6B2-D4AC4AFBE2F3}"),
			new Guid("{EBBF03A2-9997-4CC1-93A5-3601CF2995E0}"),
			new Guid("{E27ECEF9-C8C6-47A5-85ED-00EA1D10A2CF}"),
			new Guid("{0D29F393-3FA0-4BB2-9742-1144A3F12AD8}"),
			new Guid("{222E3DDC-2E90-413B-93FF-EB154A91B26D}"),
			new Guid("{50EBB99C-6DF0-4AE6-8006-5415F0A1B5FC}"),
			new Guid("{06E8D918-19CB-471A-9E61-5E852E108CB7}"),
			new Guid("{0CBC7DBE-6956-482A-AD0F-663AA78BAD74}"),
			new Guid("{24BACA81-1ADD-4779-855C-140A89B4C679}"),
			new Guid("{69A25FF7-1630-4169-9A82-3E2776426487}"),
			new Guid("{C53C2B61-976B-49F7-A24A-90B99ADDCA7D}"),
			new Guid("{82357D9D-824A-4056-A0AF-3EC60E9BB6EC}"),
			new Guid("{61D39AE4-2048-4DF2-8101-225AC3022235}"),
			new Guid("{DC4B5558-F1FA-49DA-A2FC-81029BB50A98}"),
			new Guid("{9DE3537C-95DB-4140-9987-7B20186F0C53}"),
			new Guid("{734C40ED-5686-4E09-9E35-1555D736D622}"),

			new Guid("{FB344CF3-02AA-4D8F-8F07-348189C78995}"),
			new Guid("{60943AB6-EA7A-4D4A-A145-2B9D3A7A6B20}"),

			new Guid("{04E26429-5CED-4180-A2AE-9BC3AA6645F2}"),
			new Guid("{4BD3469A-DC77-4433-AC1E-0FD2F73C9DB1}"),
			new Guid("{5FD900C0-1DAE-48B8-8D98-598F5FFC67B5}"),
			new Guid("{ABF0377C-B942-43B8-A2C4-0AE3EB3E70A9}"),
			new Guid("{36852754-42B0-4BC3-8946-AAC1FD5C0C07}"),
			new Guid("{83090639-60F6-461C-AA76-16991219D4B9}"),
			new Guid("{A9B65152-0C1C-458C-BEF7-655DC955AEA8}"),
			new Guid("{30332BA1-5BDC-46E2-B395-B7CBD7C938CF}"),
			new Guid("{424FAE55-05CD-429A-AF63-0C2A1A7A0347}"),
			new Guid("{4CD726C9-2A74-46E7-8429-4994B005FCD5}"),
			new Guid("{2F5C43EA-5AE9-4953-BE64-2852757A64F4}"),
			new Guid("{1DA7A098-C6A1-4E65-8661-376FCFFDFE35}"),
			new Guid("{C19800A9-D11C-42E3-B0FE-2FD55C2EB8B0}"),
			new Guid("{43FFC3CE-A574-40A6-9016-6FF50F80FE78}"),
			new Guid("{9F778172-F7BE-41DE-9BE0-CF8A964344E0}"),

			new Guid("{BE9982E1-C23F-4080-973B-28F2124F89AC}"),
			new Guid("{5210847C-98B3-4A56-93D3-234E03996C5C}"),
			new Guid("{ADE5B54C-58ED-4855-A7B1-3F6B0AD17CDC}"),
		};

		/// <summary>
		/// Counts script commands that have started and not yet finished, raised and lowered by the
		/// CommandExecuting/CommandExecuted handlers; while it is above zero, downloads are not
		/// queued.
		/// </summary>
		private ulong _currentScriptExecutions;

		/// <summary>
		/// Snapshot of one qualifying download. The PLC id, server base URL and application stub
		/// are resolved once in the constructor, and PlcInfoFromServer is filled in later by the
		/// idle handler.
		/// </summary>
		private class BootAppDownloadInfo : IBootAppDownloadInfo
		{
			private readonly ZALDETORBootAppTaggingService _parent;

			/// <summary>
			/// Throws ArgumentNullException for a null eventArgs, gateway, address or project;
			/// buildChecksum is stored as given.
			/// </summary>
			public BootAppDownloadInfo(ZALDETORBootAppTaggingService parent, OnlineDownloadEventArgs3 eventArgs, IGateway gateway, IDeviceAddress address, IProject project, string buildChecksum)
			{
				_parent = parent;
				EventArgs = eventArgs ?? throw new ArgumentNullException(nameof(eventArgs));
				Gateway = gateway ?? throw new ArgumentNullException(nameof(gateway));
				Address = address ?? throw new ArgumentNullException(nameof(address));
				Project = project ?? throw new ArgumentNullException(nameof(project));
				BuildChecksum = buildChecksum;

				// The PLC id is parsed from the string form of the device address in use.
				PlcId = NodeIdAddressHelper.ParseNodeIdBasedAddress(address.ToString());
				// This URL is part of the key and is compared against the project's server URL
				// before syncing, so downloads through gateways of another server are dropped
				// there.
				ServerUrl = UriHelper.CreateServerBaseUrl(gateway, true);
				// Stub of the downloaded application in the project; its Name appears in the
				// progress text.
				Application = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, AppGuid);
			}

			public OnlineDownloadEventArgs3 EventArgs { get; }

			public IGateway Gateway { get; }

			public IDeviceAddress Address { get; }

			public IProject Project { get; }

			public string BuildChecksum { get; }

			public Guid AppGuid => EventArgs.GuidObject;

			public Uri ServerUrl { get; }

			public IMetaObjectStub Application { get; }

			public long PlcId { get; }

			/// <summary>
			/// Null until the idle handler stores the server's answer for this PLC, which the
			/// dialog and the patch step then read.
			/// </summary>
			public InstalledPLCModelBinding PlcInfoFromServer { get; internal set; }

			#region Key-structure internals

			/// <summary>
			/// Orders by app GUID, then PLC id, then the ordinal text of the absolute server URL;
			/// equality is defined as CompareTo returning zero, so both follow the same rule.
			/// </summary>
			internal readonly struct KeyStruct : IEquatable<KeyStruct>, IComparable<KeyStruct>
			{
				private readonly Guid _appGuid;
				private readonly Uri _serverUrl;
				private readonly long _plcId;

				public KeyStruct(Guid appGuid, Uri serverUrl, long plcId)
				{
					_appGuid = appGuid;
					_serverUrl = serverUrl ?? throw new ArgumentNullException(nameof(serverUrl));
					_plcId = plcId;
				}

				public int CompareTo(KeyStruct other)
				{
					var comparison = _appGuid.CompareTo(other._appGuid);
					if (comparison != 0)
						return comparison;

					comparison = _plcId.CompareTo(other._plcId);
					if (comparison != 0)
						return comparison;

					// Comparing AbsoluteUri text means two Uri instances with the same absolute
					// form are the same key.
					comparison = StringComparer.Ordinal.Compare(_serverUrl?.AbsoluteUri, other._serverUrl?.AbsoluteUri);
					return comparison;
				}

				public bool Equals(KeyStruct other)
				{
					return CompareTo(other) == 0;
				}

				public override bool Equals(object obj)
				{
					if (obj is KeyStruct other)
						return Equals(other);
					return false;
				}

				public override int GetHashCode()
				{
					// Weights 1, 13 and 169 (13 squared) mix the three parts so that swapping
					// values between fields usually changes the hash.
					return _appGuid.GetHashCode() + 13 * _plcId.GetHashCode() + 169 * _serverUrl.GetHashCode();
				}
			}

			/// <summary>
			/// Built anew on each access from the stored GUID, URL and PLC id.
			/// </summary>
			internal KeyStruct Key => new KeyStruct(AppGuid, ServerUrl, PlcId);

			#endregion
		}

		/// <summary>
		/// Lowers the script counter when a listed command finishes; the matching raise is in
		/// CmdMgrOnCommandExecuting.
		/// </summary>
		private void CmdMgrOnCommandExecuted(object sender, CommandExecutedEventArgs e)
		{
			if (ScriptCommandGuids.Contains(e.CommandGuid))
				_currentScriptExecutions--;
		}

		private void CmdMgrOnCommandExecuting(object sender, CommandExecutingEventArgs e)
		{
			if (ScriptCommandGuids.Contains(e.CommandGuid))
				_currentScriptExecutions++;
		}

		/// <summary>
		/// Queued records belong to the old project, so they are dropped; the idle handler stays
		/// subscribed until its next run finds the queue empty and unsubscribes.
		/// </summary>
		private void Projects_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			lock (_downloadedApplications)
			{
				_downloadedApplications.Clear();
			}
		}

		/// <summary>
		/// Applies a chain of filters and queues the download only if all pass; each rejection
		/// simply returns.
		/// </summary>
		private void OnlineMgrOnAfterApplicationDownload(object sender, OnlineEventArgs e)
		{
			try
			{
				if (!APEnvironment.OptionsHelper.AssignServerBootAppsOnDownload)
					return;

				// A script may itself download to devices, so downloads during a script are not
				// queued.
				if (_currentScriptExecutions > 0)
				{
					return; // Added event might happen during script execution, b/c the script might be downloading online...
				}

				// Only the richer event args carry the download kind and transfer mode needed
				// below.
				if (!(e is OnlineDownloadEventArgs3 e3))
				{
					return;
				}

				var primary = APEnvironment.Engine.Projects.PrimaryProject;
				if (primary == null || !APEnvironment.ZaldetorWorkflowService.IsProjectConnected(primary.Handle))
					return;

				// Special case: No synchronization while loading the project -- it would cause additional changes

				if (APEnvironment.CommandManager.CurrentCommand == ElreViaCommands.Project.OpenProject)
					return;

				// ZaldetorCmdAssignBootApplicationReplacement since ELREVIA 3.5.17: When fixing up of boot application timestamps requires a download command

				if (APEnvironment.CommandManager.CurrentCommand == ZaldetorCommands.ZaldetorCmdAssignBootApplicationReplacement)
					return;

				// Downloads that do not produce a boot application are ignored; see
				// DownloadChangesBootApplication.
				if (!DownloadChangesBootApplication(e3, primary))
					return;

				var app = APEnvironment.OnlineMgr.GetApplication(e.GuidObject);
				// The device must expose the interface that reports the gateway and address in
				// use.
				if (!(app.OnlineDevice is IOnlineDevice19 onlineDevice))
					return;

				var gatewayGuid = onlineDevice.GetGatewayInUse();
				// An empty GUID means no gateway is in use for this device.
				if (gatewayGuid == Guid.Empty)
					return;

				var gateway = APEnvironment.OnlineMgr.GetGateway(gatewayGuid);
				// Only gateways using this driver lead to a server that can be tagged.
				if (gateway.DriverGuid != ZaldetorGatewayDriver.DriverGuid)
					return;

				var address = onlineDevice.GetDeviceAddressInUse();
				var downloadGuid = Guid.Empty;
				var languageModelGuid = Guid.Empty;
				// Fetches the download id and language model id into the two locals; both feed the
				// checksum used to find matching commits on the server.
				APEnvironment.LanguageModelMgr.GetDownloadIds(e.GuidObject, ref downloadGuid, ref languageModelGuid);
				var buildChecksum = ChecksumHelper.HexStringForLmmGuids(downloadGuid, languageModelGuid);
				var downloadInfo = new BootAppDownloadInfo(this, e3, gateway, address, primary, buildChecksum);
				lock (_downloadedApplications)
				{
					// Subscribes to the idle event only when the queue goes from empty to
					// non-empty.
					if (_downloadedApplications.Count == 0)
						System.Windows.Forms.Application.Idle += ApplicationOnIdle;
					// The indexer replaces an existing entry with the same key, keeping the latest
					// download.
					_downloadedApplications[downloadInfo.Key] = downloadInfo;
				}
			}
			catch (Exception ex)
			{
				// Failures become a message instead of propagating into the online manager's
				// event.
				ZALDETORMessage.CreateAndAddExceptionMessage(nameof(OnlineMgrOnAfterApplicationDownload), ex);
			}
		}

		/// <summary>
		/// Decides whether a download writes a boot application. Transfer or Boot mode returns true
		/// at once; modes other than StartModeDependent return false. StartModeDependent consults
		/// the application's settings: for example a Download with CreateBootApplicationOnDownload
		/// set returns true, but an UpdateOnlineChange with only that flag set returns false.
		/// </summary>
		private static bool DownloadChangesBootApplication(OnlineDownloadEventArgs3 e3, IProject primary)
		{
			if (e3.KindOf == KindOfDownloadCommand.Transfer)
				return true;

			if (e3.TransferMode == BootProjectTransferMode.Boot)
				return true;

			if (e3.TransferMode != BootProjectTransferMode.StartModeDependent)
				return false;

			// A missing object, or one without these settings, makes the method return false.
			var onlineApplicationSmart = APEnvironment.ObjectMgr.GetObjectToRead(primary.Handle, e3.GuidObject)?.Object as IOnlineApplicationObject5;
			var bootAppSettings = onlineApplicationSmart?.BootApplicationSettings;
			if (bootAppSettings == null)
				return false;

			if (bootAppSettings.CreateBootApplicationOnDownload && e3.KindOf == KindOfDownloadCommand.Download)
				return true;

			if (bootAppSettings.CreateBootApplicationOnOnlineChange && e3.KindOf == KindOfDownloadCommand.UpdateOnlineChange)
				return true;

			return false;
		}

		/// <summary>
		/// Shared empty result returned whenever nothing is to be synced.
		/// </summary>
		private static readonly BootAppDownloadInfo[] NoDownloadInfos = { };

		/// <summary>
		/// Runs on each idle event while subscribed. CheckForDownloadsToSynchronize empties the
		/// queue before anything else happens, so an early return below drops the drained records;
		/// they are not put back.
		/// </summary>
		private void ApplicationOnIdle(object s, EventArgs e)
		{
			IProgressCallback callback = null;
			CancellationTokenSource cancellationTokenSource = null;
			try
			{
				var toSync = CheckForDownloadsToSynchronize();
				if (toSync == null || toSync.Count == 0)
					return;

				// Display a progress dialog to the user since dialog logic transitively uses global async logic.
				cancellationTokenSource = new CancellationTokenSource();
				// Lengthy operation with a progress callback that the user can abort; Finish is
				// called in the finally block.
				callback = APEnvironment.Engine.StartLengthyOperation();
				callback.Abortable = true;

				// Collect info on the installed PLC that was/were just downloaded with boot application
				callback.NextTask($"Checking Server for PLC infos", toSync.Count, "");
				foreach (var bootAppDownloadInfo in toSync)
				{
					callback.TaskProgress($"{bootAppDownloadInfo.Application.Name} => {bootAppDownloadInfo.PlcId}");
					// Waits for the server call while pumping the message loop; the answer is
					// stored on the record for the dialog and the patch step.
					bootAppDownloadInfo.PlcInfoFromServer = AsyncHelper.AwaitMessageLoop(APEnvironment.ZaldetorRestApiService.GetInstalledPlc(bootAppDownloadInfo.ServerUrl, bootAppDownloadInfo.PlcId, cancellationTokenSource.Token), callback, cancellationTokenSource);
				}

				callback.NextTask($"Verifying existing commits", toSync.Count, "");

				var projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

				// Early exit: Project no longer connected to the server
				if (!APEnvironment.ZaldetorWorkflowService.TryGetZaldetorRef(projectHandle, out var zaldetorRef))
					return;

				// Hack for precheck: Ensure that all boot apps are selected during the project sync to that the IEC project can be prechecked
				var appsToCheck = APEnvironment.ZaldetorWorkflowService.PreCheckApplications(projectHandle, APEnvironment.ZaldetorWorkflowUIService.CreateUiAppCheckCallback());
				// No applications left after the pre-check ends the run with nothing patched.
				if (appsToCheck.Count == 0)
					return;

				// Check the server for commits that contain the same app -- and assign such commits in the dialog.
				var serverUrl = zaldetorRef.ServerUrl;
				// If two records share an app GUID on different PLCs, the later one in key order
				// wins: sorted by PLC id, the record with the larger id supplies the checksum.
				var checkSums = new Dictionary<Guid, string>(toSync.Count);
				foreach (var bootAppDownloadInfo in toSync)
				{
					checkSums[bootAppDownloadInfo.AppGuid] = bootAppDownloadInfo.BuildChecksum;
				}

				var applicationMatches = new ApplicationMatches { CheckSumsByAppGuid = checkSums };

				var commits = AsyncHelper.AwaitMessageLoop(APEnvironment.ZaldetorRestApiService.GetCommitsOfProject(serverUrl, zaldetorRef.ProjectId, applicationMatches, cancellationTokenSource.Token), callback, cancellationTokenSource);

				// Display a nice dialog
				var result = APEnvironment.ZaldetorWorkflowUIService.DisplayZALDETORCommitDialog(false, toSync, commits);
				// Null means the dialog was cancelled, so no PLC is patched.
				if (result == null)
					return;

				// One retry record is passed to every commit attempt.
				var retryInformation = new ProjectSyncRetryInformation { };

				// Run a normal commit to server job for the project so that we get IApplication instances with the new app guids
				IReadOnlyDictionary<Guid, Application> apps;
				// Without a chosen existing commit, the project is committed now to get server
				// applications for the app GUIDs; otherwise the chosen commit's applications are
				// used, and ToDictionary throws if two share an ObjectGuid.
				if (result.SelectedExistingCommit == null)
				{
					var commitResult = CommitProjectToServerWithRetry(projectHandle, result, zaldetorRef, appsToCheck, callback, retryInformation);
					if (commitResult == null)
						return;

					apps = commitResult.AppsByGuid;
				}
				else
				{
					// Manual sync
					apps = result.SelectedExistingCommit.Applications.ToDictionary(a => a.ObjectGuid);
				}

				// Now go through the selected boot apps and assign the correct application guids
				callback.NextTask(Resources.SynchronizingServerBootApplicationsProgressMessage, result.SelectedBootAppsToSynchronize.Count, "");
				// Each record chosen in the dialog is linked on the server to the application id
				// resolved for its app GUID.
				foreach (var selectedBootAppInfo in result.SelectedBootAppsToSynchronize)
				{
					var subject = selectedBootAppInfo.PlcInfoFromServer;
					callback.TaskProgress($"{subject.Name} ({subject.Id})");

					// Throws KeyNotFoundException if the app GUID has no server application; the
					// outer catch handles it and the remaining PLCs are skipped.
					var app = apps[selectedBootAppInfo.AppGuid];

					var applicationId = app.ID;
					// A patch with a single link between this installed PLC and the application
					// id.
					var patch = new InstalledPLCModelBindingPatch { InstalledPLCProjectApplications = new List<InstalledPLCProjectApplicationModelBinding> { new InstalledPLCProjectApplicationModelBinding { InstalledPLCID = selectedBootAppInfo.PlcId, ProjectApplicationID = applicationId } } };
					AsyncHelper.AwaitMessageLoop(APEnvironment.ZaldetorRestApiService.PatchInstalledPlc(serverUrl, subject.Id, patch, cancellationTokenSource.Token), callback, cancellationTokenSource);

					// Boot Application commit is done, now close existing debug sessions if desired
					if (result.EndDebugSessions)
					{
						var uri = ZaldetorGatewayDriver.CreateUriFromParams(selectedBootAppInfo.Gateway.DriverParameters);
						// A pooled connection is fetched for the gateway's URI and disposed after
						// this PLC.
						using (var webSocket = AsyncHelper.AwaitMessageLoop(APEnvironment.ServerWebSocketConnectionPool.GetOrCreateConnectionAsync(uri, ZaldetorGatewayConnection.DefaultConnectionTimeout, ZaldetorGatewayConnection.DefaultIdleTimeout)))
						{
							var response = AsyncHelper.AwaitMessageLoop(webSocket.SendRequestAsync(new CloseDebugSessionRequest { PlcId = selectedBootAppInfo.PlcId }));

							// A session still held by others only raises a warning and the loop
							// continues; OK and ONLINE_NOT_CONNECTED are accepted, and any other
							// result throws, which stops the remaining PLCs.
							if (response.RtsResult == RtsResult.DebugSessionExisting)
							{
								APEnvironment.MessageService.Warning(string.Format(Resources.CouldNotDisableDebugSessionOthersStillConnectedErrorMessage, subject.Name, subject.Id), "ZaldetorBootAppTagginServiceDebugSessionBusy", subject, app, response);
							}
							else if (response.RtsResult != RtsResult.OK && response.RtsResult != RtsResult.ONLINE_NOT_CONNECTED)
							{
								response.CheckAndThrowException();
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Homogenized handling. Printing to log is done in handler.
				APEnvironment.EdgeGatewayServiceUI.HandleException(ex);
			}
			finally
			{
				// Runs on every exit path, including the early returns, so the progress operation
				// always ends once started.
				callback?.Finish();
				cancellationTokenSource?.Dispose();
			}
		}

		/// <summary>
		/// Retries the commit until it succeeds, the server forbids it, or the user declines.
		/// Server URL and project id from the dialog result take precedence over the project
		/// reference when non-null. A forbidden error, direct or as the first inner exception of an
		/// AggregateException, is reported and returns null without a prompt. Any other error asks
		/// Retry/Cancel: Retry rebuilds the project info and loops, any other answer returns null.
		/// </summary>
		internal static IZaldetorCommitResult CommitProjectToServerWithRetry(int projectHandle, ICASCommitDialogResult result, ZaldetorRef zaldetorRef, IReadOnlyList<IMetaObjectStub> applications, IProgressCallback progress, ProjectSyncRetryInformation retryInformation)
		{
			while (true)
			{
				try
				{
					var projectInfo = new CommonProjectInfo(projectHandle, result.ServerUrl ?? zaldetorRef.ServerUrl, result.CommitMessage, result.ProjectArchiveItems, result.HasGitWorkingTree, result.HasUncommittedChanges);
					return APEnvironment.ZaldetorWorkflowService.CommitProjectToServer(projectInfo, result.ProjectID ?? zaldetorRef.ProjectId, applications, progress, retryInformation);
				}
				catch (Exception ex) when (ex is ZaldetorForbiddenException || (ex is AggregateException && ex.InnerException is ZaldetorForbiddenException))
				{
					APEnvironment.EdgeGatewayServiceUI.HandleException(ex);
					return null;
				}
				catch (Exception ex2)
				{
					if (APEnvironment.MessageService.PromptWithDetails(Resources.RetryProjectSyncMessage, PromptChoice.RetryCancel, PromptResult.Cancel, (sender, eventArgs) => { APEnvironment.MessageService.Error(ExceptionHelper.FormatException(ex2), "ZaldetorCmdConnect_ExecuteBatch", ex2); }, EventArgs.Empty, "ZaldetorCmdConnect_ExecuteBatch_Retry") != PromptResult.Retry)
						return null;

					// else retry
				}
			}
		}

		/// <summary>
		/// Returns the records to sync in key order and empties the queue, or returns nothing and
		/// keeps the queue so a later idle event can retry.
		/// </summary>
		private IReadOnlyCollection<BootAppDownloadInfo> CheckForDownloadsToSynchronize()
		{
			lock (_downloadedApplications)
			{
				try
				{
					if (_downloadedApplications.Count == 0)
						return NoDownloadInfos;

					var primary = APEnvironment.Engine.Projects.PrimaryProject;
					// If the option is off, no project is open or the project is not connected,
					// pending records are discarded rather than kept.
					if (!APEnvironment.OptionsHelper.AssignServerBootAppsOnDownload || primary == null || !APEnvironment.ZaldetorWorkflowService.TryGetZaldetorRef(primary.Handle, out var zaldetorRef))
					{
						_downloadedApplications.Clear();
						return NoDownloadInfos;
					}

					// A running lengthy operation, in the engine or the frame, defers syncing; the
					// queue and the idle subscription stay.
					if (APEnvironment.Engine.LengthyOperationIsActive || (APEnvironment.Engine.Frame is IFrame12 frame12 && frame12.LengthyOperationIsActive))
						return NoDownloadInfos;

					// Avoid:
					// "The changes to project 'test' can not be saved because the action 
					// 'Change Platform for Project ...' is still compound!"
					if (APEnvironment.ObjectMgr.GetUndoManager(primary.Handle).InCompoundAction || APEnvironment.ObjectMgr.IsSaveCritical(primary.Handle))
					{
						return NoDownloadInfos;
					}

					var removeInfos = new List<BootAppDownloadInfo>(_downloadedApplications.Count);
					foreach (var applicationInfo in _downloadedApplications.Values)
					{
						// Records from a different server only log a message; they are not
						// returned and are removed by the Clear below.
						if (applicationInfo.ServerUrl != zaldetorRef.ServerUrl)
						{
							ZALDETORMessage.CreateAndAddMessage(string.Format(Resources.IgnoringAppSyncServerMismatchInfoMessage, applicationInfo.PlcId, applicationInfo.ServerUrl, zaldetorRef.ServerUrl), primary.Handle, applicationInfo.AppGuid);
						}
						else
							removeInfos.Add(applicationInfo);
					}

					// Sorting by key fixes the processing order and decides which checksum wins
					// for repeated app GUIDs in ApplicationOnIdle.
					removeInfos.Sort((a, b) => a.Key.CompareTo(b.Key));
					_downloadedApplications.Clear();

					return removeInfos;
				}
				finally
				{
					// Unsubscribes only when the queue ended up empty, so deferred cases keep
					// receiving idle events.
					if (_downloadedApplications.Count == 0)
						System.Windows.Forms.Application.Idle -= ApplicationOnIdle;
				}
			}
		}

		/// <summary>
		/// Hooks the application downloads, the script commands and the switch of the primary
		/// project once the host's services exist.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			// Each handler is added once here.
			APEnvironment.OnlineMgr.AfterApplicationDownload += OnlineMgrOnAfterApplicationDownload;
			APEnvironment.Engine.CommandManager.CommandExecuting += CmdMgrOnCommandExecuting;
			APEnvironment.Engine.CommandManager.CommandExecuted += CmdMgrOnCommandExecuted;
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += Projects_PrimaryProjectSwitched;
		}
	}
}
