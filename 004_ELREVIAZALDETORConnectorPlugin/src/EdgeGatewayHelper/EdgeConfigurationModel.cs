/*
 * Holds what is known about one edge gateway device and its server, and runs the configuration
 * actions on it. CheckRefreshEdgeGateway clears the state and picks or creates a gateway object
 * for the address and port. It connects through a short-lived ConnHolder and reads target
 * identity, server configuration and certificates from the device, then can call
 * CheckRefreshServer to match the device against the server's edge gateway list. Both checks end
 * by recalculating PossibleActions and raising ModelUpdated. Each action method opens a connection
 * and hands the write to the edge gateway service, and most then rerun the full check so the
 * properties match the device again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Online.GwClient;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings;
using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using BlockDriverFlags = ELREVIA.ZALDETOR.Connector.Plugin.Utilities.BlockDriverFlags; // not the gateway client's flags

namespace ELREVIA.ZALDETOR.Connector.Plugin.EdgeGatewayHelper
{
	/// <summary>
	/// Disposing removes a gateway this model created itself; a reused existing gateway is only
	/// dropped from the model.
	/// </summary>
	public class EdgeConfigurationModel : IEdgeConfigurationModel, IDisposable
	{
		/// <summary>
		/// Marks gateways created by this model; CleanUpOurGateway disconnects and removes a
		/// gateway only when it carries this GUID, so gateways found among the existing ones stay
		/// registered.
		/// </summary>
		private static readonly Guid CustomGatewayGuid = new Guid("{FC332E3E-4876-4E97-A4CC-8BFBED9B364D}");

		private readonly ICASEdgeGatewayService _egService;
		private readonly IOnlineManager _onlineManager;

		/// <summary>
		/// Gateway in current use, chosen by SetGatewayFor and read by ConnHolder.Connect; null
		/// until the first check and again after cleanup or a failed connect.
		/// </summary>
		private IGateway _ourGateway;

		/// <summary>
		/// A field rather than a property because CheckCertificate passes it as the out argument of
		/// TryGetDefaultCertificate.
		/// </summary>
		internal IOnlineX509Scenario EdgeX509Scenario;

		public event EventHandler<EventArgs> ModelUpdated;

		public string EdgeErrorMessage { get; private set; }

		public string GatewayAddress { get; private set; }
		public ushort? GatewayPort { get; private set; }
		public Uri EdgeServerUrl { get; private set; }
		internal long? EdgeServerId { get; private set; }
		public bool EdgeConfigModeEnabled { get; private set; }
		public bool EdgeCommunicationStateEnabled { get; private set; }
		public string EdgeCertificateInfo { get; private set; }
		public string EdgeCertificateProblems { get; private set; }
		public string EdgeCertificateThumbPrint { get; private set; }
		public string EdgeDeviceName { get; private set; }

		/// <summary>
		/// This and the other EdgeTargetId-based properties stay null until RefreshConnectedGateway
		/// has read the target identity.
		/// </summary>
		public string EdgeVendorName => EdgeTargetId?.Vendor;

		public Version RuntimeCoreVersion => EdgeTargetId?.RuntimeCoreVersion;

		public string EdgeVersionInfo { get; private set; }

		public string EdgeNodeName => EdgeTargetId?.NodeName;

		public string EdgeTargetIdTypeInfo { get; private set; }

		/// <summary>
		/// Invoked on every Connect, so each connection gets a handler from the factory.
		/// </summary>
		private Func<ICASDeviceAddressHandler> DeviceAddressHandlerFactory { get; }

		public TargetIdentification EdgeTargetId { get; set; }
		/// <summary>
		/// Last configuration read from the device; UpdatePossibleActions uses its server count and
		/// communication state.
		/// </summary>
		internal EdgeCommunicationConfig EdgeServerConf { get; set; }
		internal X509Certificate2 DefaultEdgeCertificate { get; set; }
		internal X509Certificate2 ConfiguredEdgeCertificate { get; set; }
		public Uri ProxyUrl { get; private set; }
		public string ProxyUser { get; private set; }
		public string ProxyPassword { get; private set; }


		public Uri CheckedServerUrl { get; private set; }
		/// <summary>
		/// Reset to an empty array at the start of each server check; a non-empty list together
		/// with no configured server URL enables ReplaceEdgeGateway.
		/// </summary>
		public IReadOnlyList<IEdgeInfo> KnownEdgeGateways { get; private set; }
		/// <summary>
		/// Entry from the server list whose Id equals EdgeServerId; its presence gates
		/// RepairReconnect and RefreshCertificate, and RenewCertificate and RepairReconnect cast it
		/// to EdgeInfo.
		/// </summary>
		public IEdgeInfo EdgeMatch { get; private set; }
		public string ServerCertInfo { get; private set; }
		public string ServerCertError { get; private set; }
		public string ServerCheckError { get; private set; }

		public PossibleActions PossibleActions { get; private set; }

		private IEnumerable<IGateway> GetGateways()
		{
			return _onlineManager.GetGateways();
		}

		private IOnlineDevice5 CreateOnlineDevice(string gatewayName, IDeviceAddress cdsAddr)
		{
			return (IOnlineDevice5)_onlineManager.CreateOnlineDevice(gatewayName, cdsAddr);
		}

		private ISyncCtx SyncCtx { get; }

		private ITargetIdentHelper TargetIdentHelper { get; }

		internal EdgeConfigurationModel(ICASEdgeGatewayService egService, IOnlineManager onlineManager,
					Func<ICASDeviceAddressHandler> deviceAddressHandlerFactory,
					ISyncCtx synchronizationContext, ITargetIdentHelper targetIdentHelper)
		{
			_egService = egService;
			_onlineManager = onlineManager;
			SyncCtx = synchronizationContext;
			TargetIdentHelper = targetIdentHelper;
			DeviceAddressHandlerFactory = deviceAddressHandlerFactory;
		}

		private void OnModelUpdated()
		{
			ModelUpdated?.Invoke(this, EventArgs.Empty);
		}

		public void Dispose()
		{
			CleanUpOurGateway();
		}


		/// <summary>
		/// Disconnects and unregisters the gateway only if it is our custom one, but always forgets
		/// the gateway and its address and port.
		/// </summary>
		private void CleanUpOurGateway()
		{
			if (_ourGateway != null && _ourGateway.GatewayGuid == CustomGatewayGuid)
			{
				if (_ourGateway.IsConnected)
				{
					_ourGateway.Disconnect();
				}

				APEnvironment.OnlineMgr.RemoveGateway(CustomGatewayGuid);
			}

			_ourGateway = null;
			GatewayAddress = null;
			GatewayPort = null;
		}

		/// <summary>
		/// Searches in a fixed order: keep our own gateway if its configuration already has this
		/// host and port, otherwise drop it, then reuse the first registered gateway with that host
		/// and port, and only then create a new gateway under CustomGatewayGuid.
		/// </summary>
		private void SetGatewayFor(string gatewayAddress, ushort gatewayPort)
		{
			// Gateway lookup and creation must run on the primary thread of SyncCtx.
			SyncCtx.EnsurePrimaryThread();

			// An invalid address throws before any state changes, so the previous gateway stays
			// selected.
			if (!ValidationHelper.IsValidIpAddressOrHostName(gatewayAddress))
				throw new ArgumentException(Resources.EdgeConfigGatewayAddressInvalidmessage,
					nameof(gatewayAddress));

			// first check our own gateway object
			if (_ourGateway != null)
			{
				// A null configuration counts as no match.
				var gwProps = _egService.GetGatewayConfig(_ourGateway);
				if (gwProps != null && gwProps.Host == gatewayAddress && gwProps.Port == gatewayPort)
				{
					GatewayPort = gatewayPort;
					GatewayAddress = gatewayAddress;
					OnModelUpdated();
					return;
				}
			}

			if (_ourGateway != null && GatewayAddress == gatewayAddress && GatewayPort == gatewayPort)
			{
				return;
			}

			// check all existing gateways
			CleanUpOurGateway();
			// The first matching gateway wins; it is reused without the custom GUID, so cleanup
			// will not remove it.
			foreach (IGateway gw in GetGateways())
			{
				var gwProps = _egService.GetGatewayConfig(gw);
				if (gwProps != null && gwProps.Host == gatewayAddress && gwProps.Port == gatewayPort)
				{
					_ourGateway = gw;
					GatewayPort = gatewayPort;
					GatewayAddress = gatewayAddress;
					OnModelUpdated();
					return;
				}
			}

			// create new gateway
			_ourGateway = _egService.GetEdgeGateway(gatewayAddress, gatewayPort, CustomGatewayGuid);

			GatewayPort = gatewayPort;
			GatewayAddress = gatewayAddress;
			OnModelUpdated();
		}

		/// <summary>
		/// Configured means at least one server counted, at least one server entry and a non-blank
		/// first URL; for example NumberOfServers 1 with an empty ServerConfigs list returns false.
		/// </summary>
		private bool IsEdgeConfigured(EdgeCommunicationConfig config)
		{
			if (config.NumberOfServers < 1)
				return false;
			if (config.ServerConfigs.Count < 1)
				return false;
			if (string.IsNullOrWhiteSpace(config.ServerConfigs[0].Url))
				return false;
			return true;
		}

		/// <summary>
		/// Clears device and match fields before a new check; KnownEdgeGateways, CheckedServerUrl,
		/// ServerCheckError and EdgeDeviceName keep their values from the previous check.
		/// </summary>
		private void ClearEdgeFields()
		{
			EdgeCertificateProblems = null;
			EdgeTargetIdTypeInfo = EdgeVersionInfo = EdgeCertificateThumbPrint = EdgeCertificateInfo =
				GatewayAddress = EdgeErrorMessage = null;
			EdgeTargetId = null;
			EdgeServerUrl = null;
			GatewayPort = null;
			EdgeConfigModeEnabled = EdgeCommunicationStateEnabled = false;
			EdgeServerConf = null;
			EdgeX509Scenario = null;
			DefaultEdgeCertificate = ConfiguredEdgeCertificate = null;
			EdgeServerId = null;
			ProxyUrl = null;
			ProxyUser = null;
			ProxyPassword = null;
			EdgeMatch = null;
			ServerCertInfo = ServerCertError = null;
		}

		/// <summary>
		/// Returns false when the device has no usable server configuration or more than one
		/// server, and true once the single server's settings are loaded; an unsupported device
		/// throws.
		/// </summary>
		private bool RefreshConnectedGateway(ConnHolder conn, IProgressCallback progressCallback)
		{
			// check TargetIdent to know if we're connected to a ELREVIA Edge Gateway
			progressCallback.TaskProgress(Resources.EdgeConfigCheckingEdgeGatewayMessage);

			// Identity and version are read before the support check, so they remain visible even
			// when the device then turns out unsupported.
			TargetIdentification targetId = TargetIdentHelper.GetTargetIdent(conn.Device);
			EdgeTargetId = targetId;
			EdgeDeviceName = targetId.Name;

			// The type text is built only for values defined in the DeviceType enum; for TargetID
			// 0x1234 and type value 5 it reads "0x00001234 / <name> (0x0005)".
			if (Enum.IsDefined(typeof(AutomationServerCommon.Common.DeviceType), targetId.Type))
			{
				EdgeTargetIdTypeInfo = $"0x{targetId.TargetID:X8} / {targetId.Type} (0x{(int)targetId.Type:X4})";
			}

			EdgeVersionInfo = $"{targetId.Version} (Core: {targetId.RuntimeCoreVersion})";


			// check the configuration in the registry
			if (!_egService.IsDeviceSupported(conn.Device))
				throw new ZALDETORDeviceNotSupportedException(Resources.TheGatewayDoesNotSupportEdgeServices);

			EdgeConfigModeEnabled = _egService.IsGatewayConfigurable(conn.Device);
			EdgeServerConf = _egService.ReadConfigFromDevice(conn.Device);
			EdgeCommunicationStateEnabled = EdgeServerConf.CommunicationState;

			if (!IsEdgeConfigured(EdgeServerConf))
				return false;

			// Setting EdgeErrorMessage here makes UpdatePossibleActions offer no action at all.
			if (EdgeServerConf.NumberOfServers > 1)
			{
				EdgeErrorMessage = Resources.EdgeConfigMultipleServersNotSupportedErrorMessage;
				return false;
			}

			// A URL that is not absolute makes the Uri constructor throw, and
			// CheckRefreshEdgeGateway stores that message in EdgeErrorMessage.
			EdgeServerUrl = new Uri(EdgeServerConf.ServerConfigs[0].Url);
			EdgeCertificateThumbPrint = EdgeServerConf.ServerConfigs[0].Thumbprint;
			// CheckRefreshServer compares this id with each server entry's Id to find EdgeMatch.
			EdgeServerId = _egService.TryParseEdgeId(EdgeServerUrl);
			ProxyUrl = EdgeServerConf.ServerConfigs[0].ProxyUri;
			ProxyUser = EdgeServerConf.ServerConfigs[0].ProxyUserName;
			ProxyPassword = EdgeServerConf.ServerConfigs[0].ProxyPassword;

			// Certificates are checked only while communication is enabled; otherwise
			// EdgeCertificateProblems stays null.
			if (EdgeCommunicationStateEnabled)
				CheckCertificate(conn, progressCallback);

			return true;
		}

		/// <summary>
		/// Certificate failures are stored in EdgeCertificateProblems instead of thrown, and a
		/// later problem overwrites an earlier one.
		/// </summary>
		private void CheckCertificate(ConnHolder conn, IProgressCallback progressCallback)
		{
			// check own certificate
			progressCallback.TaskProgress(Resources.EdgeConfigCheckingCertificatesProgressMessage);
			// default certs are always from the Device
			try
			{
				// On failure DefaultEdgeCertificate keeps the null set by ClearEdgeFields.
				DefaultEdgeCertificate = _egService.TryGetDefaultCertificate(conn.Device, out EdgeX509Scenario);
			}
			catch (Exception exc)
			{
				EdgeCertificateProblems = string.Format(Resources.EdgeConfigFailedToFetchConfiguredCertErrorMessage, exc.Message);
			}

			if (string.IsNullOrWhiteSpace(EdgeCertificateThumbPrint))
			{
				EdgeCertificateProblems = "No certificate configured!";
			}
			else
			{
				// When the configured thumbprint is the default certificate's, that certificate is
				// reused without a second fetch from the device.
				if (CertHelpers.ThumbprintEqual(DefaultEdgeCertificate?.Thumbprint, EdgeCertificateThumbPrint))
				{
					ConfiguredEdgeCertificate = DefaultEdgeCertificate;
				}
				else
				{
					try
					{
						ConfiguredEdgeCertificate = _egService.GetConfiguredCertificate(conn.Device,
									EdgeCertificateThumbPrint);
					}
					catch (Exception exc)
					{
						EdgeCertificateProblems =
									    string.Format(Resources.EdgeConfigFailedToFetchConfiguredCertErrorMessage, exc.Message);
					}
				}
			}

			GetEdgeCertificateInfo();
		}

		/// <summary>
		/// Sets EdgeCertificateProblems when the certificate is missing or outside its validity
		/// period, otherwise EdgeCertificateInfo with the expiry date and any renewal note.
		/// </summary>
		private void GetEdgeCertificateInfo()
		{
			if (ConfiguredEdgeCertificate == null)
			{
				// Keeps a more specific fetch error instead of the generic not-present message.
				if (string.IsNullOrWhiteSpace(EdgeCertificateProblems))
				{
					EdgeCertificateProblems = Resources.EdgeConfigCertificateNotPresentErrorMessage;
				}
			}
			else
			{
				if (_egService.HasValidLifetime(ConfiguredEdgeCertificate, out var renewalDue))
				{
					// Renewal due with a default certificate available gives the during-renewal
					// message; without one the renewal-due text is appended to the valid-until
					// text.
					if (renewalDue && DefaultEdgeCertificate != null)
					{
						EdgeCertificateInfo =
						string.Format(Resources.EdgeConfigValidUntilX0DuringRenewalMessage,
															ConfiguredEdgeCertificate.NotAfter);
					}
					else if (renewalDue)
					{
						EdgeCertificateInfo =
						    $"{string.Format(Resources.EdgeConfigCertValidUntilX1Message, ConfiguredEdgeCertificate.NotAfter)}" +
												    $"{Resources.EdgeConfigRenewalIsDueMessage}";
					}
					else
					{
						EdgeCertificateInfo =
						$"{string.Format(Resources.EdgeConfigCertValidUntilX1Message, ConfiguredEdgeCertificate.NotAfter)}";
					}
				}
				else
				{
					EdgeCertificateProblems =
					string.Format(Resources.EdgeConfigCertNotValidX0toX1ErrorMessage,
								ConfiguredEdgeCertificate.NotBefore, ConfiguredEdgeCertificate.NotAfter);
				}
			}
		}

		/// <summary>
		/// Full refresh: clear, select gateway, read the device over a connection closed again
		/// afterwards, then check the server when verifyServer is set and a valid server URL is
		/// configured.
		/// </summary>
		public async Task CheckRefreshEdgeGateway(IProgressCallback progressCallback, string gatewayAddress,
			ushort gatewayPort, bool verifyServer = true)
		{
			progressCallback.NextTask(Resources.EdgeConfigCheckingConfigMessage, -1, "");
			progressCallback.TaskProgress(Resources.EdgeConfigTryingToConnectMessage);

			// Listeners are notified of the cleared state before connecting, so stale values are
			// not shown during the check.
			ClearEdgeFields();
			OnModelUpdated();

			try
			{
				SetGatewayFor(gatewayAddress, gatewayPort);
				// since our custom gateway is disconnected - connect
				using (ConnHolder conn = ConnectGateway(progressCallback))
				{
					bool success = RefreshConnectedGateway(conn, progressCallback);
					if (!success)
					{
						return;
					}
				}

				// The server is queried after the device connection is disposed; the URL is
				// rewritten with ToWithHttps before the check.
				if (verifyServer && EdgeServerUrl != null &&
					ValidationHelper.IsValidServerUrl(EdgeServerUrl.AbsoluteUri))
					await CheckRefreshServer(progressCallback,
						new Uri(EdgeServerUrl.AbsoluteUri.ToWithHttps()));
			}
			catch (Exception exc) when (exc.Message != ServerCheckError)
			{
				EdgeErrorMessage = exc.Message;
				throw;
			}
			finally
			{
				// Runs on success, early return and exception alike, so PossibleActions always
				// fits the latest state.
				CheckPossibleActions();
			}
		}

		private void CheckPossibleActions()
		{
			// ModelUpdated is raised after PossibleActions is recalculated, so a handler that
			// reads PossibleActions during this event sees the current value.
			UpdatePossibleActions();
			OnModelUpdated();
		}

		private void UpdatePossibleActions()
		{
			PossibleActions = PossibleActions.None;
			if (!string.IsNullOrEmpty(EdgeErrorMessage))
				return;

			// Checked before the config-mode test, so a server-side thumbprint repair is offered
			// even when config mode is off.
			if (EdgeMatch != null && string.IsNullOrWhiteSpace(EdgeCertificateProblems)
				&& !string.IsNullOrWhiteSpace(ServerCertError))
				PossibleActions |= PossibleActions.RepairReconnect;
			// Without config mode the method stops here, so at most RepairReconnect is set.
			if (EdgeConfigModeEnabled)
				PossibleActions |= PossibleActions.DisableConfigMode;
			else
				return;

			if (EdgeServerConf != null)
			{
				if (EdgeServerConf.NumberOfServers > 0 || EdgeServerConf.CommunicationState)
					PossibleActions |= PossibleActions.DisconnectEdge;
			}

			// A failed server check allows only the configuration-mode and disconnect actions
			// already set.
			if (!string.IsNullOrWhiteSpace(ServerCheckError))
				return;

			if (EdgeServerUrl == null)
				PossibleActions |= PossibleActions.ConnectToServer;

			if (EdgeServerUrl == null && KnownEdgeGateways != null && KnownEdgeGateways.Count > 0)
				PossibleActions |= PossibleActions.ReplaceEdgeGateway;

			if (EdgeCertificateThumbPrint != null && string.IsNullOrWhiteSpace(EdgeCertificateProblems)
				&& string.IsNullOrWhiteSpace(ServerCertError) && EdgeMatch != null)
			{
				PossibleActions |= PossibleActions.RefreshCertificate;
			}

			if (EdgeCommunicationStateEnabled)
				PossibleActions |= PossibleActions.DisableCommunicationState;

			if (EdgeServerUrl != null && !EdgeCommunicationStateEnabled &&
				string.IsNullOrWhiteSpace(EdgeCertificateProblems))
				PossibleActions |= PossibleActions.EnableCommunicationState;

			if (EdgeTargetId != null && EdgeTargetId.RuntimeCoreVersion >= new Version("3.5.16.0"))
				PossibleActions |= PossibleActions.ConfigureProxySettings;

			// This second RepairReconnect case, for a device certificate problem, applies only
			// with config mode enabled.
			if (EdgeMatch != null && !string.IsNullOrWhiteSpace(EdgeCertificateProblems))
				PossibleActions |= PossibleActions.RepairReconnect;
		}

		/// <summary>
		/// Resets all server-side state, reduces the URL to the base URL through
		/// TryParseZaldetorUrl, fetches the server's gateways and keeps only edge gateway nodes,
		/// marking the one whose Id equals EdgeServerId.
		/// </summary>
		public async Task CheckRefreshServer(IProgressCallback progressCallback, Uri serverUrl)
		{
			progressCallback.NextTask(Resources.EdgeConfigCheckingServerProgressMessage, -1, "");
			progressCallback.TaskProgress(Resources.EdgeConfigFetchingGatewaysFromServerProgressMessage);

			if (serverUrl == null)
				throw new ArgumentNullException(nameof(serverUrl));

			try
			{
				CheckedServerUrl = null;
				KnownEdgeGateways = Array.Empty<IEdgeInfo>();
				EdgeMatch = null;
				ServerCheckError = ServerCertInfo = ServerCertError = null;

				if (!serverUrl.AbsoluteUri.TryParseZaldetorUrl(out var baseUrl))
				{
					throw new InvalidOperationException(
						string.Format(Resources.EdgeConfigInvalidServerUrlErrorMessage, serverUrl));
				}

				CheckedServerUrl = new Uri(baseUrl);

				var gateways =
					await APEnvironment.ZaldetorGatewaySyncService.SynchronizeGatewaysAsync(CheckedServerUrl,
														progressCallback);
				// An empty result is not an error: KnownEdgeGateways stays empty and the URL is
				// not stored as recent.
				if (gateways == null || gateways.Count == 0)
					return; // no error but nothing found

				APEnvironment.OptionsHelper.AddRecentServerUrl(CheckedServerUrl);

				var infos = new List<IEdgeInfo>(gateways.Count);
				// The list is published before it is filled, so entries added before an exception
				// remain visible.
				KnownEdgeGateways = infos;
				foreach (var tup in gateways)
				{
					var snm = tup.Item2;
					if (snm.NodeType != AutomationServerCommon.Common.CommunicationNodeType.EdgeGateway)
						continue;

					var info = new EdgeInfo(snm);
					infos.Add(info);
					if (info.Id == EdgeServerId)
					{
						EdgeMatch = info;

						// The device thumbprint is compared first with the primary, then with the
						// secondary certificate; no match sets ServerCertError, which enables
						// RepairReconnect.
						if (CertHelpers.ThumbprintEqual(info.CertThumbprint, EdgeCertificateThumbPrint))
							ServerCertInfo = Resources.EdgeConfigPrimaryCertificateMatchedMessage;
						else if (CertHelpers.ThumbprintEqual(info.SecondaryCert, EdgeCertificateThumbPrint))
							ServerCertInfo = Resources.EdgeConfigSecondaryCertMatchedMessage;
						else
							ServerCertError = Resources.EdgeConfigServerCertMismatchErrorMessage;
					}
				}
			}
			catch (Exception exc)
			{
				// CheckRefreshEdgeGateway's exception filter compares against this message to tell
				// server errors from device errors.
				ServerCheckError = exc.Message;
				throw;
			}
			finally
			{
				CheckPossibleActions();
			}
		}

		/// <summary>
		/// Writes a single server entry carrying only proxy fields; the refresh reads
		/// GatewayPort.Value, which throws if no gateway is selected.
		/// </summary>
		public async Task SaveProxySettings(IProgressCallback progressCallback, Uri proxyUrl, string proxyUser,
			string proxyPassword, bool autoDisableConfigMode = true, bool refreshAfterwards = true)
		{
			EdgeCommunicationConfig conf = new EdgeCommunicationConfig()
			{
				NumberOfServers = 1,
				ServerConfigs = new List<EdgeCommunicationZaldetorConfig>
				{
					new EdgeCommunicationZaldetorConfig()
					{
					    ProxyUri = proxyUrl, ProxyUserName = proxyUser, ProxyPassword = proxyPassword
					}
				}
			};

			using (ConnHolder conn = ConnectGateway(progressCallback))
			{
				_egService.WriteProxySettings(conn.Device, conf, autoDisableConfigMode);
			}

			if (refreshAfterwards)
				await CheckRefreshEdgeGateway(progressCallback, GatewayAddress, GatewayPort.Value);
		}

		/// <summary>
		/// The server URL is cut to scheme and authority, dropping path and query, before
		/// ToWithHttps; GatewayPort must be set by an earlier successful check.
		/// </summary>
		public async Task ConnectToServer(IProgressCallback progressCallback, Uri serverUrl, string name,
			string description, Uri proxyUrl, string proxyUser, string proxyPassword, bool autoDisableConfigMode)
		{
			EdgeConfiguration info = new EdgeConfiguration()
			{
				GatewayAddress = GatewayAddress,
				GatewayPort = GatewayPort.Value,
				ServerUrl = serverUrl.GetLeftPart(UriPartial.Authority).ToWithHttps(),
				GatewayDescription = description,
				GatewayName = name,
				ProxyUser = proxyUser,
				ProxyPassword = proxyPassword,
				ProxyUri = proxyUrl
			};
			using (ConnHolder conn = ConnectGateway(progressCallback))
			{
				_egService.ConnectAndConfigureEdgeGateway(conn.Device, info,
						progressCallback, autoDisableConfigMode);
			}
			await CheckRefreshEdgeGateway(progressCallback, GatewayAddress, GatewayPort.Value);
		}

		/// <summary>
		/// existing must be an EdgeInfo from KnownEdgeGateways, and CheckedServerUrl comes from the
		/// last server check.
		/// </summary>
		public async Task ReplaceEdgeGateway(IProgressCallback progressCallback, IEdgeInfo existing,
			Uri proxyUrl, string proxyUser, string proxyPassword, bool autoDisableConfigMode)
		{
			using (ConnHolder conn = ConnectGateway(progressCallback))
			{
				await _egService.ReplaceEdgeGatewayAsync(conn.Device, CheckedServerUrl,
						((EdgeInfo)existing).DatabaseInfo, proxyUrl, proxyUser, proxyPassword, progressCallback,
						autoDisableConfigMode);
			}

			await CheckRefreshEdgeGateway(progressCallback, GatewayAddress, GatewayPort.Value);
		}

		/// <summary>
		/// Requires EdgeMatch from a server check, since it is cast to EdgeInfo for its database
		/// info.
		/// </summary>
		public async Task RenewCertificate(IProgressCallback progressCallback, bool autoDisableConfigMode = true)
		{
			using (ConnHolder conn = ConnectGateway(progressCallback))
			{
				await _egService.RenewCertificateAsync(conn.Device, CheckedServerUrl, ((EdgeInfo)EdgeMatch).DatabaseInfo,
						progressCallback, autoDisableConfigMode);
			}

			await CheckRefreshEdgeGateway(progressCallback, GatewayAddress, GatewayPort.Value);
		}

		/// <summary>
		/// The write runs synchronously; only the optional refresh is asynchronous.
		/// </summary>
		public Task DisableCommunicationState(IProgressCallback progressCallback,
			bool autoDisableConfigMode = true, bool refreshAfterwards = true)
		{
			using (ConnHolder conn = ConnectGateway(progressCallback))
			{
				_egService.SetCommunicationState(conn.Device, false, autoDisableConfigMode);
			}

			if (refreshAfterwards)
				return CheckRefreshEdgeGateway(progressCallback, GatewayAddress, GatewayPort.Value);
			return Task.CompletedTask;
		}

		public Task EnableCommunicationState(IProgressCallback progressCallback,
			bool autoDisableConfigMode = true, bool refreshAfterwards = true)
		{
			using (ConnHolder conn = ConnectGateway(progressCallback))
			{
				_egService.SetCommunicationState(conn.Device, true, autoDisableConfigMode);
			}

			if (refreshAfterwards)
				return CheckRefreshEdgeGateway(progressCallback, GatewayAddress, GatewayPort.Value);
			return Task.CompletedTask;
		}

		/// <summary>
		/// When the device certificate is fine but the server holds a different thumbprint, only
		/// the server record is updated, without a device connection; otherwise the matched entry
		/// is replaced on the device again.
		/// </summary>
		public async Task RepairReconnect(IProgressCallback progressCallback,  Uri proxyUrl, string proxyUser,
			string proxyPassword, bool autoDisableConfigMode = true)
		{
			if (EdgeMatch != null && string.IsNullOrWhiteSpace(EdgeCertificateProblems)
					&& !string.IsNullOrWhiteSpace(ServerCertError))
			{
				await _egService.UpdateCertificateThumbPrint(CheckedServerUrl, ((EdgeInfo)EdgeMatch).DatabaseInfo,
					ConfiguredEdgeCertificate?.Thumbprint ?? EdgeCertificateThumbPrint, progressCallback);
				if (EdgeConfigModeEnabled && autoDisableConfigMode)
				{
					// DisableConfigMode refreshes by itself, so returning here avoids a second
					// refresh.
					await DisableConfigMode(progressCallback);
					return;
				}
			}
			else
			{
				using (ConnHolder conn = ConnectGateway(progressCallback))
				{
					await _egService.ReplaceEdgeGatewayAsync(conn.Device, CheckedServerUrl,
								((EdgeInfo)EdgeMatch).DatabaseInfo, proxyUrl, proxyUser, proxyPassword, progressCallback,
								autoDisableConfigMode);
				}
			}

			await CheckRefreshEdgeGateway(progressCallback, GatewayAddress, GatewayPort.Value);
		}

		public Task DisconnectEdge(IProgressCallback progressCallback, bool autoDisableConfigMode = true,
			bool refreshAfterwards = true)
		{
			using (ConnHolder conn = ConnectGateway(progressCallback))
			{
				_egService.DeleteServerConfig(conn.Device, autoDisableConfigMode);
			}

			if (refreshAfterwards)
				return CheckRefreshEdgeGateway(progressCallback, GatewayAddress, GatewayPort.Value);
			return Task.CompletedTask;
		}

		public Task DisableConfigMode(IProgressCallback progressCallback)
		{
			using (ConnHolder conn = ConnectGateway(progressCallback))
			{
				_egService.DisableConfigMode(conn.Device);
			}
			return CheckRefreshEdgeGateway(progressCallback, GatewayAddress, GatewayPort.Value);
		}

		public void ShowEdgeOnServer(IEdgeInfo info)
		{
			UriHelper.OpenInBrowser(CraftEdgeServerUrl(info));
		}

		public void ScanEdgeOnServer(IEdgeInfo info)
		{
			UriHelper.OpenInBrowser(CraftEdgeServerUrl(info, true));
		}

		public string CraftEdgeServerUrl(IEdgeInfo info, bool startScan = false)
		{
			var queryPart = startScan ? "&startscan=true" : "";
			var pathPart = startScan ? "new-plcs" : "edge";
			return $"https://{CheckedServerUrl.Host}/ui/home/{pathPart}?gateway=" + info.Id.ToString(CultureInfo.InvariantCulture) + queryPart;
		}

		/// <summary>
		/// Opens a device session on the selected gateway; on failure it disposes the partial
		/// session, drops the gateway, notifies listeners and rethrows wrapped in a connect
		/// exception.
		/// </summary>
		private ConnHolder ConnectGateway(IProgressCallback progress)
		{
			SyncCtx.EnsurePrimaryThread();

			var conn = new ConnHolder(this, progress);
			try
			{
				conn.Connect();
				return conn;
			}
			catch (Exception exc)
			{
				conn.Dispose();

				CleanUpOurGateway();
				GatewayAddress = null;
				GatewayPort = null;
				OnModelUpdated();

				throw new ZALDETORConnectToEdgeGatewayException(Resources.ConnectEdge_Error_ConnectToEdgeGateway, exc);
			}
		}

		/// <summary>
		/// One device session per operation; disposal disconnects the device but leaves the gateway
		/// connected for later operations.
		/// </summary>
		private class ConnHolder : IDisposable
		{
			private readonly EdgeConfigurationModel _parent;
			private readonly IProgressCallback _progress;

			public IGateway Gateway { get; private set; }
			public IOnlineDevice5 Device { get; private set; }

			public ConnHolder(EdgeConfigurationModel parent, IProgressCallback callback)
			{
				_parent = parent;
				_progress = callback;
				Gateway = null;
				Device = null;
			}

			public void Connect()
			{
				_progress?.NextTask(Resources.ConnectEdge_Status_ConnectToEdgeGateway, -1, "");

				IGateway gateway = _parent._ourGateway;
				Gateway = gateway;

				// Resolves the device address on the loopback address and the fixed port through
				// the current gateway; a null address ends in the exception below.
				var address = _parent.DeviceAddressHandlerFactory().GetDeviceAddressForIPAddress(IPAddress.Loopback, 11743, gateway,
					default(BlockDriverType), BlockDriverFlags.ResolveBlkDrvAddressDirectly);

				if (address != null)
				{
					Device = _parent.CreateOnlineDevice(gateway.Name, address);
					// The parent model is passed as the owner of the shared connection, and
					// Dispose releases it with the same object.
					Device.SharedConnect(_parent);
				}
				else
				{
					throw new InvalidOperationException(Resources.CannotGetAValidELREVIAAddress);
				}
			}

			public void Dispose()
			{
				_progress?.NextTask(Resources.ConnectEdge_Status_ConnectToEdgeGateway, -1, "");

				Device?.SharedDisconnect(_parent);
				Device = null;
				// do not close our gateway here - connection needs to stay established
			}
		}
	}
}
