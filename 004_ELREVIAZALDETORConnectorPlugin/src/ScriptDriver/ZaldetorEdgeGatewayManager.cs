/*
 * Exposes edge gateway configuration to scripts as snake_case properties and commands backed by an
 * IEdgeConfigurationModel. The model is created lazily on first access and disposed after each
 * script execution, so every run starts with fresh state. Property reads go straight to the
 * current model. Commands pass the model's asynchronous operation, together with a new
 * cancellation source, to AwaitMessageLoop, and that source is disposed when the call returns.
 * String overloads convert their URL arguments and then use the same model calls as the Uri
 * overloads.
 */
using System;
using System.Linq;
using System.Threading;
using _3S.ElreVia.ScriptEngine;
using ELREVIA.ZALDETOR.Connector.Plugin.EdgeGatewayHelper;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using JetBrains.Annotations;

namespace ELREVIA.ZALDETOR.Connector.Plugin.ScriptDriver
{
	/// <summary>
	/// Script-facing manager; state persists across calls within one execution and is reset once
	/// that execution finishes.
	/// </summary>
	public sealed class ZaldetorEdgeGatewayManager : AbstractScriptManagerBase
	{
		private readonly ICASEdgeGatewayService _edgeGatewayService;
		
		/// <summary>
		/// Backing field for Model; null until first use and again after each Executed event.
		/// </summary>
		private IEdgeConfigurationModel _internalModelOrNull;

		internal ZaldetorEdgeGatewayManager([NotNull] IScriptExecutor executor, [NotNull] IMessageLoopAwaiter awaiter, [NotNull] ICASEdgeGatewayService edgeGatewayService)
			: base(executor, awaiter)
		{
			_edgeGatewayService = edgeGatewayService;
			// Subscribing here ties the model's lifetime to script executions of this executor.
			Executor.Executed += ExecutorOnExecuted;
		}

		/// <summary>
		/// Disposes the current model and clears the field, so the next Model access creates a new
		/// one through the edge gateway service.
		/// </summary>
		private void ExecutorOnExecuted([NotNull] object sender, [NotNull] ScriptExecutionEventArgs e)
		{
			_internalModelOrNull?.Dispose();
			_internalModelOrNull = null;
		}

		/// <summary>
		/// Lazy initialization: the first property read or command in a run creates the model, and
		/// later accesses reuse it until the run ends.
		/// </summary>
		private IEdgeConfigurationModel Model => _internalModelOrNull ?? (_internalModelOrNull = _edgeGatewayService.CreateConfigurationModel());

		public string edge_error_message => Model.EdgeErrorMessage;
		public string edge_gateway_address => Model.GatewayAddress;
		public ushort? edge_gateway_port => Model.GatewayPort;
		/// <summary>
		/// Returns the absolute URI text, or null when the model has no server URL.
		/// </summary>
		public string edge_server_url => Model.EdgeServerUrl?.AbsoluteUri;
		public bool edge_config_mode => Model.EdgeConfigModeEnabled;
		public bool edge_communication_state => Model.EdgeCommunicationStateEnabled;
		public string edge_cert_info => Model.EdgeCertificateInfo;
		public string edge_cert_problems => Model.EdgeCertificateProblems;
		public string edge_cert_thumbprint => Model.EdgeCertificateThumbPrint;
		public string edge_device_name => Model.EdgeDeviceName;
		public string edge_vendor_name => Model.EdgeVendorName;
		public string edge_version_info => Model.EdgeVersionInfo;
		/// <summary>
		/// Null when the model has no target id, and likewise for the other EdgeTargetId-derived
		/// properties below.
		/// </summary>
		public Version edge_version => Model.EdgeTargetId?.Version;
		public Version edge_core_version => Model.EdgeTargetId?.RuntimeCoreVersion;
		public string edge_node_name => Model.EdgeNodeName;
		public string edge_target_info => Model.EdgeTargetIdTypeInfo;
		public ELREVIA.ZALDETOR.AutomationServerCommon.Common.DeviceType? edge_device_type => Model.EdgeTargetId?.Type;
		public uint? edge_target_id => Model.EdgeTargetId?.TargetID;
		public string edge_proxy_url => Model.ProxyUrl?.AbsoluteUri;
		public string edge_proxy_user => Model.ProxyUser;
		public string edge_proxy_password => Model.ProxyPassword;
		public string server_checked_url => Model.CheckedServerUrl?.AbsoluteUri;
		public System.Collections.Generic.IList<object> server_known_edge_gateways
		{
			get
			{
				// Builds a new Python list on each read, so a script that changes the list does
				// not change the model's collection.
				System.Collections.Generic.IList<object> result = Executor.Engine.CreatePythonList();
				System.Collections.Generic.IReadOnlyList<IEdgeInfo> original = Model.KnownEdgeGateways;
				// A null or empty gateway collection yields an empty list rather than None; each
				// entry is wrapped so scripts see ZaldetorEdgeInfo objects.
				if (original != null && original.Count > 0)
					foreach (IEdgeInfo edgeInfo in original)
						result.Add(new ZaldetorEdgeInfo(edgeInfo));
				return result;
			}
		}
		/// <summary>
		/// Throws ArgumentNullException from the ZaldetorEdgeInfo constructor when the model has no
		/// matching edge, rather than returning None.
		/// </summary>
		public ZaldetorEdgeInfo server_edge_match => new ZaldetorEdgeInfo(Model.EdgeMatch);
		public string server_cert_info => Model.ServerCertInfo;
		public string server_cert_error => Model.ServerCertError;
		public string server_check_error => Model.ServerCheckError;
		public ELREVIA.ZALDETOR.Connector.Plugin.EdgeGatewayHelper.PossibleActions possible_actions => Model.PossibleActions;

		/// <summary>
		/// The port defaults to 1217 when the script omits it.
		/// </summary>
		public void check_edge_gateway(string gateway, ushort port = 1217, bool verify_server = true)
		{
			using (CancellationTokenSource cts = new CancellationTokenSource())
				AwaitMessageLoop(Model.CheckRefreshEdgeGateway(Progress, gateway, port, verify_server), Progress, cts, true);
		}
		public void check_server(string server_url)
		{
			// Converts the string with ToUrl, then defers to the Uri overload, which also
			// normalizes the URL.
			check_server(AbstractScriptDriverBase.ToUrl(server_url));
		}
		public void check_server(Uri server_url)
		{
			using (CancellationTokenSource cts = new CancellationTokenSource())
				AwaitMessageLoop(Model.CheckRefreshServer(Progress, AbstractScriptDriverBase.NormalizeUrl(server_url)), Progress, cts, true);
		}

		public void connect_to_server(string server_url, string name, string description = "", string proxy_url = null, string proxy_user = null, string proxy_password = null)
		{
			// A null proxy_url stays null; any other value is parsed with new Uri, which throws if
			// the text is not a valid URI.
			connect_to_server(AbstractScriptDriverBase.ToUrl(server_url), name, description, proxy_url == null ? null : new Uri(proxy_url), proxy_user, proxy_password);
		}
		public void connect_to_server(Uri server_url, string name, string description = "", Uri proxy_url = null, string proxy_user = null, string proxy_password = null)
		{
			using (CancellationTokenSource cts = new CancellationTokenSource())
				AwaitMessageLoop(Model.ConnectToServer(Progress, AbstractScriptDriverBase.NormalizeUrl(server_url), name, description, proxy_url, proxy_user, proxy_password, true), Progress, cts, true);
		}
		/// <summary>
		/// Uses the wrapped IEdgeInfo of a gateway object the script got earlier, for example from
		/// server_known_edge_gateways.
		/// </summary>
		public void replace_edge_gateway(ZaldetorEdgeInfo edge_info, string proxy_url = null, string proxy_user = null, string proxy_password = null)
		{
			using (CancellationTokenSource cts = new CancellationTokenSource())
				AwaitMessageLoop(Model.ReplaceEdgeGateway(Progress, edge_info.Data, proxy_url == null ? null : new Uri(proxy_url), proxy_user, proxy_password, true), Progress, cts, true);
		}
		public void replace_edge_gateway(long edge_id, string proxy_url = null, string proxy_user = null, string proxy_password = null)
		{
			// Single throws InvalidOperationException unless exactly one known gateway has this
			// id, for example when the id is not present or appears twice.
			IEdgeInfo edgeInfo = Model.KnownEdgeGateways.Single(e => e.Id == edge_id);
			using (CancellationTokenSource cts = new CancellationTokenSource())
				AwaitMessageLoop(Model.ReplaceEdgeGateway(Progress, edgeInfo, proxy_url == null ? null : new Uri(proxy_url), proxy_user, proxy_password, true), Progress, cts, true);
		}

		public void renew_certificate()
		{
			using (CancellationTokenSource cts = new CancellationTokenSource())
				AwaitMessageLoop(Model.RenewCertificate(Progress, true), Progress, cts, true);
		}
		public void disable_communication()
		{
			using (CancellationTokenSource cts = new CancellationTokenSource())
				AwaitMessageLoop(Model.DisableCommunicationState(Progress, true, true), Progress, cts, true);
		}
		public void enable_communication()
		{
			using (CancellationTokenSource cts = new CancellationTokenSource())
				AwaitMessageLoop(Model.EnableCommunicationState(Progress, true, true), Progress, cts, true);
		}

		/// <summary>
		/// The parameterless overload reuses the proxy URL, user and password already held by the
		/// model.
		/// </summary>
		public void repair_reconnect()
		{
			using (CancellationTokenSource cts = new CancellationTokenSource())
				AwaitMessageLoop(Model.RepairReconnect(Progress, Model.ProxyUrl, Model.ProxyUser, Model.ProxyPassword, true), Progress, cts, true);
		}
		/// <summary>
		/// Unlike the parameterless overload, this one sends exactly what is given, so passing None
		/// for proxy_url clears the proxy instead of keeping the current one.
		/// </summary>
		public void repair_reconnect(string proxy_url, string proxy_user = null, string proxy_password = null)
		{
			using (CancellationTokenSource cts = new CancellationTokenSource())
				AwaitMessageLoop(Model.RepairReconnect(Progress, proxy_url == null ? null : new Uri(proxy_url), proxy_user, proxy_password, true), Progress, cts, true);
		}
		/// <summary>
		/// Calling with no arguments saves empty proxy settings and, by default, asks the model to
		/// leave configuration mode.
		/// </summary>
		public void change_proxy_settings(string proxy_url = null, string proxy_user = null, string proxy_password = null, bool disable_config_mode = true)
		{
			using (CancellationTokenSource cts = new CancellationTokenSource())
				AwaitMessageLoop(Model.SaveProxySettings(Progress, proxy_url == null ? null : new Uri(proxy_url), proxy_user, proxy_password, disable_config_mode, true), Progress, cts, true);
		}
		public void disconnect()
		{
			using (CancellationTokenSource cts = new CancellationTokenSource())
				AwaitMessageLoop(Model.DisconnectEdge(Progress, true, true), Progress, cts, true);
		}
		public void disable_config_mode()
		{
			using (CancellationTokenSource cts = new CancellationTokenSource())
				AwaitMessageLoop(Model.DisableConfigMode(Progress), Progress, cts, true);
		}
		public string craft_edge_webapp_url(ZaldetorEdgeInfo info = null, bool start_scan = false)
		{
			// Resolution order: the given info, then the model's matched edge, otherwise an
			// InvalidOperationException.
			IEdgeInfo edgeInfo = info?.Data ?? Model.EdgeMatch ?? throw new InvalidOperationException("No edge matched.");
			return Model.CraftEdgeServerUrl(edgeInfo, start_scan);
		}
		public void open_edge_webapp_url(ZaldetorEdgeInfo info = null, bool startScan = false)
		{
			IEdgeInfo edgeInfo = info?.Data ?? Model.EdgeMatch ?? throw new InvalidOperationException("No edge matched.");
			// The startScan flag chooses between asking the server to scan the edge and only
			// showing it.
			if (startScan)
				Model.ScanEdgeOnServer(edgeInfo);
			else
				Model.ShowEdgeOnServer(edgeInfo);
		}
	}
}
