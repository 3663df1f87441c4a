using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.ElreVia.Comms;
using FenveZa.MachineControlStudio.OnlineRuleService.Environment;
using FenveZa.MachineControlStudio.OnlineRuleService.Rule;
using FenveZa.MachineControlStudio.OnlineRuleService.UI;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.OnlineRuleService.Model;

namespace FenveZa.MachineControlStudio.OnlineRuleService
{
	/// <summary>
	/// Manages the rules and interaction with the Elrevia Download/Login events, whilst keeping track of when a check
	/// has already run over each application.
	/// </summary>
	/// <remarks>
	/// Several different processes can trigger devices to be checked before download, namely:
	/// <list type="bullet">
	/// <item>
	/// CTOnlineDevice.DownloadPartialApplications
	/// </item>
	/// <item>
	/// CTOnlineDevice.LoadBootApplication
	/// </item>
	/// <item>
	/// CTOnlineDevice.SingleChange
	/// </item>
	/// <item>
	/// CTOnlineDevice.Start
	/// </item>
	/// </list>
	/// </remarks>
	[SystemInterface("FenveZa.MachineControlStudio.OnlineRuleService.IOnlineRuleService")]
	[TypeGuid("{CD8CBBFF-317F-450C-9E5A-DAAA0DB5AC0B}")]
	public class OnlineRuleService : ISystemInstanceRequiresInitialization
	{
		#region Constructors
		public OnlineRuleService()
		{
			_canProcessBeforeDownload = true;
			_hasProcessedDownload = false;
		}
		#endregion

		#region Members
		internal const string OnlineRuleServiceOptionsKey = "5C6FF11E-F6AF-474B-84C1-CAB4DDD38407";
		internal const string IsSuppressedPropertyKey = "IsSuppressed";
		private const OptionRoot _optionRoot = OptionRoot.User;

		private Dictionary<Guid, IOnlineRuleFactory> _factoriesById;
		private bool _canProcessBeforeDownload;
		private bool _hasProcessedDownload;
		#endregion

		#region Methods - public
		/// <summary>
		/// Performs pre-download checking for the specified applications.
		/// </summary>
		/// <param name="appIdByDeviceId">A dictionary of device Ids as the keys, where the values are a list of all the
		/// application Ids within the device.</param>
		/// <param name="results">A list containing the results for each device and application that was checked.</param>
		/// <returns><c>True</c> if there were no failures during the checks; <c>False</c> if at least one check failed.</returns>
		internal bool PerformPreDownloadChecks(IDictionary<Guid, IList<Guid>> appIdByDeviceId, out IList<DeviceResultSet> results)
		{
			// Devices or apps that cannot be read as the expected type, and development devices,
			// are skipped without a result, so they never cause a failure.
			var primaryProjectHandle = APEnvironment.PrimaryProjectHandle;
			var om = APEnvironment.ObjectMgr;
			results = new List<DeviceResultSet>(appIdByDeviceId.Count);
			var hasFailures = false;

			foreach (var kvPair in appIdByDeviceId)
			{
				var device = om.GetObjectToRead(primaryProjectHandle, kvPair.Key).Object as IDeviceObject;

				if (device is null)
				{
					continue;
				}

				if (IsDevelopmentDevice(device))
				{
					continue;
				}

				var apps = new List<IApplicationObject>(kvPair.Value.Count);
				foreach (var appId in kvPair.Value)
				{
					var app = om.GetObjectToRead(primaryProjectHandle, appId).Object as IApplicationObject;
					
					if (app != null)
					{
						apps.Add(app);
					}
				}

				DeviceResultSet detailedResult;
				// Every remaining device is checked even after an earlier one fails, so results
				// hold one set per checked device.
				if (!PerformPreDownloadChecks(device, apps, out detailedResult))
				{
					hasFailures = true;
				}

				results.Add(detailedResult);
			}

			return !hasFailures;
		}

		/// <summary>
		/// Performs the rule checking on the specified device and application.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="apps">The apps.</param>
		/// <param name="checkResults">The detailed status of each application.</param>
		/// <returns><c>True</c> if the rules all passed with no issues; <c>False</c> if one or more rules failed.</returns>
		internal bool PerformPreDownloadChecks(IDeviceObject device, IEnumerable<IApplicationObject> apps, out DeviceResultSet checkResults)
		{
			InitialiseRuleFactories();

			var processedIds = new HashSet<Guid>();
			var deviceResults = new List<DeviceResult>();

			DeviceCheckingEnvironment deviceEnv = null;
			bool hasFailures = false;
			// List device rules to be run, and if Overriding Rule exists, remove subordinate rule if possible
			var deviceRules = new List<IOnlineDeviceRule>();
			foreach (var factory in _factoriesById.Values)
			{
				var preDownloadRules = factory.GetDevicePreDownloadRules(device);
				if (preDownloadRules is null)
				{
					continue;
				}

				foreach (var rule in preDownloadRules)
				{
					deviceRules.Add(rule);
				}
			}
			var priorityDeviceRules = deviceRules.Where(r => r is IPriorityOnlineDeviceRule)?.Cast<IPriorityOnlineDeviceRule>();
			if (priorityDeviceRules != null && priorityDeviceRules.Count() > 0)
			{
				var overridingDeviceRules = priorityDeviceRules.Where(pr => pr.Priority == OnlineRuleFactoryPriority.Override);
				if (overridingDeviceRules.Count() > 0)
				{
					var overridingRuleIds = overridingDeviceRules.Select(or => or.Metadata.Id);
					// Keeps only rules whose Id matches an Override rule, so when any Override
					// rule exists every other device rule is dropped, including non-priority ones.
					// Duplicate Ids of an Override rule all survive here; the processedIds check
					// below runs only the first.
					deviceRules.RemoveAll(r => !overridingRuleIds.Contains(r.Metadata.Id));
				}
				else
				{
					var extendedDeviceRules = priorityDeviceRules.Where(pr => pr.Priority == OnlineRuleFactoryPriority.SharedSource);
					if (extendedDeviceRules.Count() > 0)
					{
						// The query is copied into a list before the loop because deviceRules is
						// changed inside it, and enumerating the deferred query while removing
						// would throw.
						foreach (var extedingRule in new List<IPriorityOnlineDeviceRule>(extendedDeviceRules))
						{
							foreach (var subordinateRule in extedingRule.OverrideRules)
							{
								var sRule = deviceRules.FirstOrDefault(r => r.Metadata.Id == subordinateRule);
								if (sRule != null)
								{
									var highPrioritySharedSourceRule = sRule as IPriorityOnlineDeviceRule;
									// Two SharedSource rules that name each other in OverrideRules
									// both stay, so neither removes the other. A subordinate rule
									// is removed only when it does not point back at the rule
									// overriding it.
									if (highPrioritySharedSourceRule == null || !highPrioritySharedSourceRule.OverrideRules.Contains(extedingRule.Metadata.Id))
									{
										// Looked up again by Id because an earlier removal may
										// have shifted positions. RemoveAt drops only the first
										// rule with that Id, and later copies stay in the list.
										var subordinateRuleIndex = deviceRules.FindIndex(dr => dr.Metadata.Id == sRule.Metadata.Id);
										deviceRules.RemoveAt(subordinateRuleIndex);
									}
								}
							}
						}

					}
				}
			}
			foreach (var rule in deviceRules)
			{
				var id = rule.Metadata.Id;
				// HashSet.Add returns false for an Id already seen, so each device rule Id runs
				// once even when several factories supply it.
				if (!processedIds.Add(id))
				{
					continue;
				}

				// The environment is built on demand, so a device with no rules never creates one.
				// All device rules share the same instance.
				if (deviceEnv is null)
				{
					deviceEnv = new DeviceCheckingEnvironment(device);
				}

				Result result;
				try
				{
					result = rule.PerformCheck(deviceEnv);
				}
				catch(Exception e)
				{
					// A rule that throws counts as a Warning, so its exception still fails the
					// check and does not escape into the download event.
					result = CreateErrorCheckResult(rule.Metadata, e);
				}

				var resultSet = new DeviceResult(rule, result);
				PostProcessRuleResult(resultSet, ref hasFailures);
				deviceResults.Add(resultSet);
			}

			IList<AppResultSet> appResultSets = null;

			if (apps != null)
			{
				var appResults = new List<ApplicationResult>();

				foreach (var app in apps) 
				{
					
					IAppCheckingEnvironment appEnv = null;
					// The Id set and result list are reset for each app, so an app rule runs once
					// per app. Device rule Ids do not block app rules with the same Id.
					processedIds.Clear();
					// Cleared before each app, even though the list was handed to the previous
					// AppResultSet. This is safe only if AppResultSet copies the list; if it keeps
					// the reference, earlier apps would show later apps' results.
					appResults.Clear();

					foreach (var factory in _factoriesById.Values)
					{
						var preDownloadRules = factory.GetApplicationPreDownloadRules(app);
						if (preDownloadRules is null)
						{
							continue;
						}

						foreach (var rule in preDownloadRules)
						{
							var id = rule.Metadata.Id;
							if (!processedIds.Add(id))
							{
								continue;
							}

							if (appEnv is null)
							{
								appEnv = new AppCheckingEnvironment(app);
							}

							Result result;
							try
							{
								result = rule.PerformCheck(appEnv);
							}
							catch (Exception e)
							{
								result = CreateErrorCheckResult(rule.Metadata, e);
							}

							var resultSet = new ApplicationResult(app, rule, result);
							PostProcessRuleResult(resultSet, ref hasFailures);
							appResults.Add(resultSet);
						}
					}

					// Apps with no results add no entry, and appResultSets stays null when no app
					// produced results.
					if (appResults.Count > 0)
					{
						if (appResultSets is null)
						{
							appResultSets = new List<AppResultSet>();
						}

						var appResultSet = new AppResultSet(app, appResults);
						appResultSets.Add(appResultSet);
					}
				}
			}
			
			checkResults = new DeviceResultSet(device, deviceResults, appResultSets);
			// Only Warning results count as failures. Info results return true here, and DoChecks
			// decides separately whether they need the user.
			return !hasFailures;
		}
		
		/// <summary>
		/// Exports a message to let the user know that a command failed to execute for a rule. Note that the exception
		/// that is being thrown here is already being caught within the command itself, so fails silently. Due to the way
		/// that exceptions are treated in the onboard downloading, we can't fail the checks at this point, so we're going
		/// to just add a message.
		/// </summary>
		/// <remarks>
		/// This is safe to be called from anywhere.
		/// </remarks>
		/// <param name="objectId">The object identifier.</param>
		/// <param name="ruleId">The rule identifier.</param>
		/// <param name="command">The command.</param>
		/// <param name="ex">The ex.</param>
		internal static void ExportFailedCommandMessage(Guid objectId, RuleMetadata ruleId, MitigationCommand command, Exception ex)
		{
			// If the category cannot be created the message is dropped quietly, so this method
			// never throws for a missing category.
			var messageCategory = CoreHelper.CreateMessageCategoryInstanceSafe(MessageCategoryGuids.Mcs.GatewayMessageCategory);
			if (messageCategory is null)
			{
				return;
			}

			var errorMessage = string.Format("{0} - {1} Command Error: {2}", ruleId.DisplayName, command.Title, ex.Message);
			var result = new Result(Rule.State.Warning, errorMessage);
			var message = new OnlineRuleMessage(objectId, result);

			APEnvironment.MessageStorage.AddMessage(messageCategory, message);
		}
		#endregion

		#region Methods - internal
		/// <summary>
		/// Sets the warnings suppression state of the specified rule.
		/// </summary>
		/// <param name="ruleInfo">The rule (Type) of rule that we're setting.</param>
		/// <param name="warningsSuppressed">if set to <c>true</c> [warnings suppressed].</param>
		internal void SetWarningsSuppression(RuleMetadata ruleInfo, bool warningsSuppressed)
		{
			var ruleIdString = ruleInfo.Id.ToString();
			var rootKey = APEnvironment.OptionStorage.GetRootKey(_optionRoot);

			// A false value is written only when the service key already exists. Un-suppressing a
			// rule that was never stored does not create keys in the user options.
			if (warningsSuppressed || rootKey.HasSubKey(OnlineRuleServiceOptionsKey))
			{
				var serviceKey = rootKey.CreateSubKey(OnlineRuleServiceOptionsKey);
				var ruleKey = serviceKey.CreateSubKey(ruleIdString);

				ruleKey[IsSuppressedPropertyKey] = warningsSuppressed;
			}
		}
		#endregion

		#region Methods - ISystemInstanceRequiresInitialization

		/// <summary>
		/// Called when [all system instances available].
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			var onlineMgr = APEnvironment.OnlineMgrOrNull;
			// Reset at startup so the first download after loading is always checked.
			_hasProcessedDownload = false;

			if (!(onlineMgr is null))
			{
				onlineMgr.BeforeApplicationLogin += OnBeforeApplicationLogin;
				onlineMgr.BeforeApplicationDownload += OnBeforeApplicationDownload;

				onlineMgr.AfterApplicationLogout += OnAfterApplicationLogout;
			}

			var commandMgr = APEnvironment.CommandManagerOrNull;
			if (!(commandMgr is null))
			{
				commandMgr.CommandExecuting += OnUserCommandExecuting;
				commandMgr.CommandExecuted += OnUserCommandExecuted;
				commandMgr.CommandRaisedException += OnUserCommandRaisedException;
			}
		}

		#endregion

		#region Methods - helpers

		private static Result CreateErrorCheckResult(RuleMetadata ruleId, Exception ex)
		{
			var message = string.Format("{0} failed: {1}", ruleId.DisplayName, ex.Message);
			return new Result(Rule.State.Warning, message);
		}

		private void PostProcessRuleResult(CheckResult check, ref bool hasFailures)
		{

			// Suppression does not clear the failure: a suppressed Warning still sets hasFailures
			// and only marks the result.
			if (check.Result.ResultState == Rule.State.Warning)
			{
				hasFailures = true;
			}

			if (check.Metadata.WarningsSuppressable && IsRuleSuppressed(check.Metadata.Id))
			{
				check.IsSuppressed = true;
			}
		}

		private bool IsRuleSuppressed(Guid ruleId)
		{
			var rootKey = APEnvironment.OptionStorage.GetRootKey(_optionRoot);
			if (rootKey.HasSubKey(OnlineRuleServiceOptionsKey))
			{
				var serviceKey = rootKey.OpenSubKey(OnlineRuleServiceOptionsKey);
				var ruleIdString = ruleId.ToString();

				if (serviceKey.HasSubKey(ruleIdString))
				{
					var ruleKey = serviceKey.OpenSubKey(ruleIdString);
					// Without a stored bool value the rule is treated as not suppressed, as it is
					// when either key is missing.
					if(ruleKey != null && ruleKey.HasValue(IsSuppressedPropertyKey, typeof(bool)))
					return (bool)ruleKey[IsSuppressedPropertyKey];
				}
			}

			return false;
		}

		private void InitialiseRuleFactories()
		{
			// Factories are found and created once, on first check, and kept for the life of the
			// service. Factories added later are not picked up.
			if (_factoriesById is null)
			{
				_factoriesById = new Dictionary<Guid, IOnlineRuleFactory>();

				var factoryIds = ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IOnlineRuleFactory).FullName, null);
				foreach (var id in factoryIds)
				{
					var factory = ComponentManager.Singleton.CreateInstance<IOnlineRuleFactory>(id);
					_factoriesById.Add(id, factory);
				}
			}
		}

		private static void EnsureDeviceCommandEnvironmentCreated(ref IDeviceCommandEnvironment env, IDeviceObject device)
		{
			if (env is null)
			{
				// Without a UI no frame form is passed, so commands run without an owner window.
				env = CoreHelper.IsRunningNoUi()
					? new DeviceCommandEnvironment(device)
					: new DeviceCommandEnvironment(device, APEnvironment.FrameForm);
			}
		}

		private static void EnsureAppCommandEnvironmentCreated(ref IAppCommandEnvironment env, IApplicationObject app)
		{
			if (env is null)
			{
				env = CoreHelper.IsRunningNoUi()
					? new AppCommandEnvironment(app)
					: new AppCommandEnvironment(app, APEnvironment.FrameForm);
			}
		}

		/// <summary>
		/// Analyses the specified results.
		/// </summary>
		/// <param name="results">The results.</param>
		/// <param name="needsInteraction">if set to <c>true</c> [needs interaction].</param>
		/// <param name="canAutoMitigate">if set to <c>true</c> [can automatic mitigate].</param>
		/// <returns>
		///   <c>True</c> if there are failures; otherwise, <c>false</c>.
		/// </returns>
		private bool AnalyseResults(IEnumerable<DeviceResultSet> results, out bool needsInteraction, out bool canAutoMitigate)
		{
			var hasFailures = false;
			needsInteraction = false;
			// Starts true and is ANDed across devices, so a single failing or Info result with no
			// default command turns auto-mitigation off for the whole batch. An empty result list
			// leaves it true.
			canAutoMitigate = true;

			foreach (var detailedResult in results)
			{
				bool needsInt;
				bool canAutoMit;
				if (AnalyseResults(detailedResult, out needsInt, out canAutoMit))
				{
					hasFailures = true;
				}

				needsInteraction |= needsInt;
				canAutoMitigate &= canAutoMit;
			}

			return hasFailures;
		}

		/// <summary>
		/// Analyses the specified results.
		/// </summary>
		/// <param name="results">The results.</param>
		/// <param name="needsInteraction">if set to <c>true</c> [needs interaction].</param>
		/// <param name="canAutoMitigate">if set to <c>true</c> [can automatic mitigate].</param>
		/// <returns>
		///   <c>True</c> if there are failures; otherwise, <c>false</c>.
		/// </returns>
		private bool AnalyseResults(DeviceResultSet results, out bool needsInteraction, out bool canAutoMitigate)
		{
			needsInteraction = false;
			canAutoMitigate = true;

			var hasFailures = false;
			foreach (var checkResult in results.AllResults)
			{
				var ruleId = checkResult.Metadata;
				var result = checkResult.Result;

				if (result.ResultState == Rule.State.Warning)
				{
					hasFailures = true;

					if (result.DefaultCommand is null)
					{
						canAutoMitigate = false;
					}
				}
				else if (result.ResultState == Rule.State.Info)
				{
					if (result.DefaultCommand is null)
					{
						canAutoMitigate = false;
					}

					if (result.Commands != null && result.Commands.Count > 0)
					{
						// Info results with commands ask the user only when the rule is not
						// suppressed. Warnings force interaction later in DoChecks whatever the
						// suppression.
						if (!ruleId.WarningsSuppressable || !IsRuleSuppressed(ruleId.Id))
						{
							needsInteraction = true;
						}
					}

				}
			}
			return hasFailures;
		}

		/// <summary>
		/// Determines whether the specified device identifier is device a development device.
		/// </summary>
		/// <param name="deviceId">The device identifier.</param>
		/// <returns><c>true</c> if the specified device identifier is device development device; otherwise, <c>false</c>.</returns>
		private bool IsDevelopmentDevice(Guid deviceId)
		{
			try
			{
				var primaryProjectHandle = APEnvironment.PrimaryProjectHandle;
				var om = APEnvironment.ObjectMgr;
				var device = om.GetObjectToRead(primaryProjectHandle, deviceId)?.Object as IDeviceObject;
				if (device != null) return IsDevelopmentDevice(device.DeviceIdentification);
			}
			catch
			{
				//deliberately empty.  Stop failure=> return != true
			}
			return false;
		}

		/// <summary>
		/// Determines whether the specified device is device a development device.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <returns><c>true</c> if the specified device is device development device; otherwise, <c>false</c>.</returns>
		private bool IsDevelopmentDevice(IDeviceObject device) => IsDevelopmentDevice(device?.DeviceIdentification);

		/// <summary>
		/// Determines whether the specified device identifier is device a development device.
		/// </summary>
		/// <param name="deviceIdent">The device ident.</param>
		/// <returns><c>true</c> if the specified device identifier is device development device; otherwise, <c>false</c>.</returns>
		private bool IsDevelopmentDevice(IDeviceIdentification deviceIdent) => DeviceHelper.IsCTDevelopmentDevice(deviceIdent);


		/// <summary>
		/// Executes the default commands.
		/// </summary>
		/// <param name="detailedResults">The detailed results.</param>
		private static void ExecDefaultCommands(IEnumerable<DeviceResultSet> detailedResults)
		{
			foreach (var device in detailedResults)
			{
				IDeviceCommandEnvironment deviceEnv = null;
				foreach (var result in device.DeviceResults)
				{
					// Both Info and Warning results run their default command. Each failure is
					// logged and the loop continues, so one failing command does not stop the
					// rest.
					if (result.Result.ResultState != Rule.State.Pass && result.Result.DefaultCommand != null)
					{
						EnsureDeviceCommandEnvironmentCreated(ref deviceEnv, device.Device);
						try
						{
							result.DeviceRule.ExecuteMitigationCommand(deviceEnv, result.Result.DefaultCommand.Id);
						}
						catch (Exception ex)
						{
							ExportFailedCommandMessage(device.Device.MetaObject.ObjectGuid, result.DeviceRule.Metadata, result.Result.DefaultCommand, ex);
						}
					}
				}

				foreach (var app in device.ApplicationResults)
				{
					IAppCommandEnvironment appEnv = null;
					foreach (var result in app.AppResults)
					{
						if (result.Result.ResultState != Rule.State.Pass && result.Result.DefaultCommand != null)
						{
							EnsureAppCommandEnvironmentCreated(ref appEnv, result.Application);
							try
							{
								result.AppRule.ExecuteMitigationCommand(appEnv, result.Result.DefaultCommand.Id);
							}
							catch (Exception ex)
							{
								ExportFailedCommandMessage(app.Application.MetaObject.ObjectGuid, result.AppRule.Metadata, result.Result.DefaultCommand, ex);
							}
						}
					}
				}
			}
		}

		#endregion

		#region EventHandlers
		private void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
		{
			_hasProcessedDownload = false;
		}

		/// <summary>
		/// Called when ELREVIA is before application login.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="OnlineCancelEventArgs"/> instance containing the event data.</param>
		private void OnBeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
		{
			var device = ProjectHelper.FindObjectAbove<IDeviceObject>(e.ObjectGuid);
			if (device is null)
			{
				return;
			}

			// if we can install before app create, then do that, otherwise to be safe we should do it here.
			var onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(device.MetaObject.ObjectGuid);

			if (onlineDevice is ICTOnlineDevice ctOnlineDevice)
			{
				// The handler is added on each login for a CT device and removed at device logout.
				// Each login without a logout in between would attach it again.
				ctOnlineDevice.BeforeCreateAppOnDevice += OnBeforeCreateAppOnDevice;
				onlineDevice.AfterDeviceLogout += OnAfterCTDeviceLogout;
			}
		}

		private void OnAfterCTDeviceLogout(object sender, OnlineEventArgs e)
		{
			var onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(e.GuidObject);

			if (onlineDevice is ICTOnlineDevice ctOnlineDevice)
			{
				ctOnlineDevice.BeforeCreateAppOnDevice -= OnBeforeCreateAppOnDevice;
			}
			// Runs even when the device is not a CT device. If GetOnlineDevice returns null, this
			// line throws.
			onlineDevice.AfterDeviceLogout -= OnAfterCTDeviceLogout;

		}

		/// <summary>
		/// Determines whether the specified online cancel event arguments describes a full download.
		/// </summary>
		/// <param name="e">The <see cref="OnlineCancelEventArgs"/> instance containing the event data.</param>
		/// <returns><c>True</c> if <paramref name="e"/> denotes a full download command; otherwise, <c>false</c>.</returns>
		private static bool IsFullDownload(OnlineCancelEventArgs e)
		{
			var downloadCommand = e as OnlineCancelDownloadEventArgs;
			// Anything that is not download event args, such as a login, counts as a full
			// download. Only online changes skip the checks.
			return ReferenceEquals(null, downloadCommand) || (downloadCommand.KindOf != KindOfDownloadCommand.OnlineChange);
		}

		/// <summary>
		/// Called when Elrevia is about to create application on device.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="OnlineCancelEventArgs"/> instance containing the event data.</param>
		private void OnBeforeCreateAppOnDevice(object sender, OnlineCancelEventArgs e)
		{
			// _hasProcessedDownload lets only one of the create-app and download events run the
			// checks for the same download, until an application logout or a failed check clears it.
			if (_canProcessBeforeDownload && !_hasProcessedDownload && IsFullDownload(e))
			{
				var app = ProjectHelper.FindObjectBelow<IApplicationObject>(e.ObjectGuid);
				if (app is null)
				{
					return;
				}
				var appsByDeviceId = new Dictionary<Guid, IList<Guid>>
				{
					{e.ObjectGuid, new[] {app.MetaObject.ObjectGuid}}
				};

				// Set before the checks run, so the checks are not repeated by the next event for
				// this download. A failed or cancelled check clears it, so a retried download is checked.
				_hasProcessedDownload = true;

				if (!DoChecks(appsByDeviceId))
				{
					_hasProcessedDownload = false;
					e.Cancel(new CancelledByUserException());
				}
			}
		}

		/// <summary>
		/// Called when Elrevia is Before the application download.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="OnlineCancelEventArgs"/> instance containing the event data.</param>
		private void OnBeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
		{
			if (_canProcessBeforeDownload && !_hasProcessedDownload && IsFullDownload(e))
			{
				var device = ProjectHelper.FindObjectAbove<IDeviceObject>(e.ObjectGuid);
				if (device is null)
				{
					return;
				}
				var appsByDeviceId = new Dictionary<Guid, IList<Guid>>
				{
					{device.MetaObject.ObjectGuid, new[] {e.ObjectGuid}}
				};

				_hasProcessedDownload = true;

				if (!DoChecks(appsByDeviceId))
				{
					_hasProcessedDownload = false;
					e.Cancel(new CancelledByUserException());
				}
			}
		}

		/// <summary>
		/// Called when a user command is executing.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="CommandExecutingEventArgs"/> instance containing the event data.</param>
		private void OnUserCommandExecuting(object sender, CommandExecutingEventArgs e)
		{
			if (e.CommandGuid == CommandGuids.Elrevia.MultipleDownloadCommand)
			{
				// While the batch command runs, the per-application events skip their checks,
				// because the batch is checked as a whole here. OnUserCommandExecuted turns this
				// back on.
				_canProcessBeforeDownload = false;
				// construct the list.
				//reliant on ordering between callbacks 
				var appsByDeviceId = new Dictionary<Guid, IList<Guid>>();
				foreach (string appPath in e.BatchArguments)
				{
					if (TryGetApplicationGuid(appPath, out Guid appId))
					{

						var device = ProjectHelper.FindObjectAbove<IDeviceObject>(appId);

						// If a path resolves to an app with no device above it, device is null and
						// IsDevelopmentDevice returns false, so the device.MetaObject access below
						// would throw.
						if (IsDevelopmentDevice(device))
						{
							continue;
						}
						IList<Guid> appIds;
						if (!appsByDeviceId.TryGetValue(device.MetaObject.ObjectGuid, out appIds))
						{
							appIds = new List<Guid>();
							appsByDeviceId.Add(device.MetaObject.ObjectGuid, appIds);
						}

						appIds.Add(appId);
					}
				}
				// When no app resolves, or every app is on a development device, no checks run and
				// the command goes on.
				if (appsByDeviceId.Count < 1)
				{
					return;
				}
				if (!DoChecks(appsByDeviceId))
				{
					e.Cancel(new CancelledByUserException());
				}
			}
		}

		/// <summary>
		/// Called when a user command has executed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="CommandExecutedEventArgs"/> instance containing the event data.</param>
		private void OnUserCommandExecuted(object sender, CommandExecutedEventArgs e)
		{
			if (e.CommandGuid == CommandGuids.Elrevia.MultipleDownloadCommand)
			{
				_canProcessBeforeDownload = true;
			}
		}

		/// <summary>
		/// Raised due to a command throwing an exception.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="CommandExceptionEventArgs"/> instance containing the event data.</param>
		private void OnUserCommandRaisedException(object sender, CommandExceptionEventArgs e)
		{
			// if one of the preprocessing rule checks fails, then we don't want that to
			// report an exception in ELREVIA IDE's output
			// Furthermore, we don't want to make ElreVia's output viewer the default for outputting exceptions
			// and errors
			if (e.CommandGuid == CommandGuids.Elrevia.MultipleDownloadCommand && !_canProcessBeforeDownload && (typeof(CancelledByUserException).IsAssignableFrom(e.Exception.GetType())))
			{
				e.SuppressMessage();
			}
		}
		#endregion

		#region User Interface
		/// <summary>
		/// Does the checks.
		/// Will only run the rules for the apps that have not already been through the checking process,
		/// and will update the dictionary if required.
		/// </summary>
		/// <param name="appsByDeviceId">The apps by device identifier.</param>
		/// <returns></returns>
		private bool DoChecks(IDictionary<Guid, IList<Guid>> appsByDeviceId)
		{
			IList<DeviceResultSet> results;

			// perform the authentic checks
			var hasFailures = !PerformPreDownloadChecks(appsByDeviceId, out results);

			// work out whether it needs to raise a GUI for the user to confirm on.
			bool canAutoMitigate;
			bool needsInteraction;
			AnalyseResults(results, out needsInteraction, out canAutoMitigate);

			// Any Warning forces interaction even without Info commands, because a failure cannot
			// pass silently.
			needsInteraction |= hasFailures;

			if (needsInteraction)
			{
				// Without a UI, or in canary mode, no dialog is shown. When auto-mitigation is
				// impossible the failures stand and the download is cancelled.
				if (CoreHelper.IsRunningNoUi() || APEnvironment.InCanaryMode)
				{ // simplest case - just take the default action
					if (canAutoMitigate)
					{
						ExecDefaultCommands(results);
						//[MCSSUP-1238] Need to re-check. Actions >1.10.5.1.0 allow one rule to change a value, triggering a second
						// setting (and so failed) check.
						hasFailures = !PerformPreDownloadChecks(appsByDeviceId, out results);
					}

					// export messages for all of the rules.
					ExportMessages(results);
				}
				else
				{ // open the GUI
					// The dialog is made in a function of its own, so that the checks without a UI
					// run where the WPF assemblies cannot be loaded.
					bool? ShowCheckResults()
					{
					var checksView = new CheckResultsView();
					var checksViewModel = new CheckResultsViewModel(this, results);
					checksView.DataContext = checksViewModel;
					return checksView.ShowDialog();
					}
					var dialogResult = ShowCheckResults();

					// ShowDialog returns a nullable bool, so closing the dialog without confirming
					// counts as a failure the same as cancelling.
					if (dialogResult == true)
					{
						hasFailures = false;
					}
					else
					{
						hasFailures = true;
					}
				}
			}
			else
			{
				// we realise that this check has no failures, so we shouldn't force the user to go back out
				// of the dialog - we should report it as a successful login like it was before.
				// However, we still want to tell them that things have passed in the Elrevia 'output' window.
				ExportMessages(results);
			}
			return !hasFailures;
		}

		/// <summary>
		/// Exports the messages to the Elrevia messaging system.
		/// </summary>
		/// <param name="deviceResultSets">The detailed results.</param>
		private void ExportMessages(IEnumerable<DeviceResultSet> deviceResultSets)
		{
			var messageCategory = CoreHelper.CreateMessageCategoryInstanceSafe(MessageCategoryGuids.Mcs.GatewayMessageCategory);
			if (messageCategory is null)
			{
				return;
			}

			foreach (var detailedResult in deviceResultSets)
			{
				foreach (var item in detailedResult.AllResults)
				{
					// export message
					var message = new OnlineRuleMessage(detailedResult.Device.MetaObject.ObjectGuid, item.Result);
					APEnvironment.MessageStorage.AddMessage(messageCategory, message);
				}
			}
		}

		/// <summary>
		/// Tries to get application guid.
		/// </summary>
		/// <param name="appPath">The app path.</param>
		/// <param name="appId">The app identifier.</param>
		/// <returns></returns>
		private static bool TryGetApplicationGuid(string appPath, out Guid appId)
		{
			// The name is matched only against the last dot-separated segment, and the full path
			// is then compared to the device-prefixed name. This way two apps with the same name
			// on different devices are not confused.
			var pathTokens = appPath.Split('.');
			if (pathTokens != null && pathTokens.Length != 0)
			{
				var primaryProjectHandle = APEnvironment.PrimaryProjectHandle;
				string appIdentifier = pathTokens[pathTokens.Length - 1];

				// Scans every object in the primary project for each path, so the cost grows with
				// project size times batch size.
				foreach (var appGuid in APEnvironment.ObjectMgr.GetAllObjects(primaryProjectHandle))
				{
					var metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProjectHandle, appGuid);

					if (string.Equals(metaStub.Name, appIdentifier, StringComparison.OrdinalIgnoreCase) &&
					    typeof(IApplicationObject).IsAssignableFrom(metaStub.ObjectType))
					{
						var fullyQualifiedName = ProjectHelper.GetDevicePrefixedApplicationName(appGuid);

						if (string.Equals(appPath, fullyQualifiedName, StringComparison.OrdinalIgnoreCase))
						{
							appId = appGuid;
							return true;
						}
					}
				}
			}

			appId = Guid.Empty;
			return false;
		}

        #endregion

        #region OnlineRuleMessage Class

        /// <summary>
        /// The message that is sent to the Elrevia 'output' window.
        /// </summary>
        private class OnlineRuleMessage : IMessage
        {
			#region Constructors
			public OnlineRuleMessage(Guid deviceId, Result result)
            {
                // The handle stays 0 when no project is found above the object.
                var project = ProjectHelper.FindObjectAbove<IProject>(deviceId);

                if (!ReferenceEquals(project, null))
                {
                    _projectHandle = project.Handle;
                }

                // Maps Pass to Success, Info to Warning and Warning to Error. Any other state is
                // shown as Success.
                switch (result.ResultState)
                {
                    case (Rule.State.Pass):
                        _severity = Severity.Success;
                        break;
                    case (Rule.State.Info):
                        _severity = Severity.Warning;
                        break;
                    case (Rule.State.Warning):
                        _severity = Severity.Error;
                        break;
                    default:
                        _severity = Severity.Success;
                        break;
                }


                _objectGuid = deviceId;
                _text = result.Message;
            }
			#endregion

			#region Members
            private int _projectHandle;
            private Guid _objectGuid;
            private string _text;
            private Severity _severity;
			#endregion

			#region Properties
			/// <summary>
			/// The message points at the object only, with no source position, so length and
			/// positions are 0.
			/// </summary>
			public short Length
            {
                get { return 0; }
            }

            public Guid ObjectGuid
            {
                get { return _objectGuid; }
            }

            public long Position
            {
                get { return 0; }
            }

            public short PositionOffset
            {
                get { return 0; }
            }

            public int ProjectHandle
            {
                get { return _projectHandle; }
            }

            public Severity Severity
            {
                get { return _severity; }
            }

            public string Text
            {
                get { return _text; }
            }
			#endregion
		}
		#endregion
	}
}
