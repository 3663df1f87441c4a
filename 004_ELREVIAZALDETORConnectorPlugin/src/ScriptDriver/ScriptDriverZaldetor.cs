/*
 * Makes the Zaldetor automation objects available to scripts. When an executor loads this driver,
 * it builds one AutomationServer for that executor, passing in the driver's shared services. It
 * then publishes that server under the name "zaldetor", along with two script-ready enum types for
 * edge configuration actions and device types. The services are resolved once, when the driver is
 * constructed, and every executor loaded later gets them through its own server instance.
 */
using System.Diagnostics.CodeAnalysis;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using ELREVIA.ZALDETOR.Connector.Plugin.EdgeGatewayHelper;
using ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using JetBrains.Annotations;
using _3S.ElreVia.ScriptEngine;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core;

namespace ELREVIA.ZALDETOR.Connector.Plugin.ScriptDriver
{
	/// <summary>
	/// Script driver that publishes the "zaldetor" root object together with the PossibleActions and
	/// DeviceType types to each script executor when it loads.
	/// </summary>
	[TypeGuid("{449E12FD-0603-4832-9EE5-773F46AB3034}")]
	public sealed class ScriptDriverZaldetor : IScriptDriver
	{
		/// <summary>
		/// Services captured once at construction and handed unchanged to every AutomationServer
		/// created in OnDriverLoad.
		/// </summary>
		private readonly IMessageLoopAwaiter _messageLoopAwaiter;
		private readonly IOnlineManager _olm;
		private readonly IEngine _engine;
		private readonly IZaldetorGatewaySyncService _syncService;
		private readonly IObjectManager9 _objectManager;
		private readonly IZaldetorWorkflowService _workflowService;
		private readonly IZaldetorRestApiService _apiService;
		private readonly IScriptDriverProjects _projectDriver;
		private readonly IOptionsHelper _optionsHelper;
		private readonly ICASEdgeGatewayService _edgeGatewayService;

		/// <summary>
		/// Host-facing constructor that fills every dependency from the global APEnvironment
		/// accessors.
		/// </summary>
		[ExcludeFromCodeCoverage]
		public ScriptDriverZaldetor()
			: this(AsyncHelper.DefaultInstance, APEnvironment.OptionsHelper, APEnvironment.EdgeGatewayService, APEnvironment.ZaldetorRestApiService, APEnvironment.ZaldetorGatewaySyncService, APEnvironment.ScriptDriverProjectsOrNull, APEnvironment.ZaldetorWorkflowService, APEnvironment.Engine, APEnvironment.OnlineMgr, APEnvironment.ObjectMgr)
		{

		}
		/// <summary>
		/// Internal constructor that lets callers inject dependencies; any null service except the
		/// message loop awaiter is replaced by its APEnvironment counterpart.
		/// </summary>
		internal ScriptDriverZaldetor(
			IMessageLoopAwaiter messageLoopAwaiter,
			[NotNull] IOptionsHelper optionsHelper,
			[NotNull] ICASEdgeGatewayService edgeService,
			[NotNull] IZaldetorRestApiService apiService,
			[NotNull] IZaldetorGatewaySyncService syncService,
			[NotNull] IScriptDriverProjects projectDriver,
			[NotNull] IZaldetorWorkflowService workflowService,
			[NotNull] IEngine engine,
			[NotNull] IOnlineManager olm,
			[NotNull] IObjectManager9 objectManager)
		{
			// The awaiter has no fallback, so a null passed here stays null and reaches
			// AutomationServer as null.
			_messageLoopAwaiter = messageLoopAwaiter;
			_optionsHelper = optionsHelper ?? APEnvironment.OptionsHelper;
			_edgeGatewayService = edgeService ?? APEnvironment.EdgeGatewayService;
			// The projects driver comes from an accessor that can itself return null, so the
			// fallback does not guarantee a non-null value.
			_projectDriver = projectDriver ?? APEnvironment.ScriptDriverProjectsOrNull;
			_apiService = apiService ?? APEnvironment.ZaldetorRestApiService;
			_workflowService = workflowService ?? APEnvironment.ZaldetorWorkflowService;
			_engine = engine ?? APEnvironment.Engine;
			_objectManager = objectManager ?? APEnvironment.ObjectMgr;
			_syncService = syncService ?? APEnvironment.ZaldetorGatewaySyncService;
			_olm = olm ?? APEnvironment.OnlineMgr;
		}

		/// <summary>
		/// Runs once per executor, so each executor gets its own AutomationServer, while the
		/// underlying services are shared across executors.
		/// </summary>
		public void OnDriverLoad(IScriptExecutor executor)
		{
			AutomationServer automationServer = new AutomationServer(
				executor, 
				_messageLoopAwaiter,
				_optionsHelper,
				_edgeGatewayService,
				_apiService,
				_syncService,
				_projectDriver,
				_workflowService,
				_engine,
				_olm,
				_objectManager);

			executor.ProvideObjectForScript("zaldetor", automationServer);
			// PrepareType turns the .NET enum into a type object the script engine can expose, so
			// scripts refer to its members by name.
			executor.ProvideObjectForScript("ZaldetorEdgeConfigActions", executor.Engine.PrepareType(typeof(PossibleActions)));
			executor.ProvideObjectForScript("ZaldetorDeviceType", executor.Engine.PrepareType(typeof(DeviceType)));
		}
	}
}
