/*
 * Internal edge gateway service working on an online device. It reads the device's communication
 * configuration, changes server, proxy and communication-state settings, and inspects
 * certificates. It also registers, replaces or renews gateway nodes on a server. Device-changing
 * calls take autoDisableConfigMode, which defaults to true. CreateConfigurationModel yields the
 * IEdgeConfigurationModel the UI binds to, and the GatewayRestartRequired event is exposed to
 * listeners.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Communication;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using _3S.ElreVia.DeviceObject;
using ELREVIA.ZALDETOR.Connector.Plugin.EdgeGatewayHelper;
using System.Security.Cryptography.X509Certificates;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation;
using System.Threading.Tasks;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	internal interface ICASEdgeGatewayService
	{
		EdgeCommunicationConfig ReadConfigFromDevice(IOnlineDevice5 device);
		void DeleteServerConfig(IOnlineDevice5 device, bool autoDisableConfigMode = true);
		void SetCommunicationState(IOnlineDevice5 device, bool communicationEnabled, bool autoDisableConfigMode = true);
		void DisableConfigMode(IOnlineDevice5 device);
		/// <summary>
		/// Returns a certificate and reports the device's certificate scenario through the out
		/// parameter.
		/// </summary>
		X509Certificate2 TryGetDefaultCertificate(IOnlineDevice5 device, out IOnlineX509Scenario scenario);
		X509Certificate2 GetConfiguredCertificate(IOnlineDevice5 device, string fingerprint);
		/// <summary>
		/// Gives two separate results: the returned flag and needsRefresh.
		/// </summary>
		bool HasValidLifetime(X509Certificate2 existingCert, out bool needsRefresh);
		void WriteProxySettings(IOnlineDevice5 device, EdgeCommunicationConfig config, bool autoDisableConfigMode = true);
		bool IsDeviceSupported(IOnlineDevice5 device);
		/// <summary>
		/// Port defaults to 1217 and gatewayGuid to null, so callers may pass only a host or IP.
		/// </summary>
		IGateway GetEdgeGateway(string hostOrIp, ushort port = 1217, Guid? gatewayGuid = null);
		bool HasCmpEdgeScenario(IOnlineDevice5 device);
		Task<CommunicationNodeModelBinding> AddCommunicationNode(Uri serverUrl, CommunicationNodeModelBindingPost node);
		Task<List<CommunicationNodeModelBinding>> GetKnownGatewaysFromServer(Uri serverUrl);

		void ConnectAndConfigureEdgeGateway(IEdgeConfiguration config, IProgressCallback progress, bool autoDisableConfigMode = true);
		/// <summary>
		/// This overload takes an explicit online device; the one above takes only the
		/// configuration.
		/// </summary>
		void ConnectAndConfigureEdgeGateway(IOnlineDevice5 onlineDevice, IEdgeConfiguration config, IProgressCallback progress, bool autoDisableConfigMode = true);
		Task ReplaceEdgeGatewayAsync(IOnlineDevice5 onlineDevice, Uri serverUrl, CommunicationNodeModelBinding existingEdge, Uri proxyUrl, string proxyUser, string proxyPassword, IProgressCallback progress, bool autoDisableConfigMode = true);
		Task RenewCertificateAsync(IOnlineDevice5 onlineDevice, Uri serverUrl, CommunicationNodeModelBinding existingEdge, IProgressCallback progress, bool autoDisableConfigMode = true);
		Task UpdateCertificateThumbPrint(Uri serverUrl, CommunicationNodeModelBinding existingEdge, string thumbprintEdge, IProgressCallback progress);
		string CurrentServerUrl();
		IGateway[] GetConfiguredGateways();
		IGatewayConfig GetGatewayConfig(IGateway gw);
		IEdgeConfigurationModel CreateConfigurationModel();
		long? TryParseEdgeId(Uri edgeServerUrl);
		event EventHandler<GatewayRestartRequiredEventArgs> GatewayRestartRequired;

		bool IsGatewayConfigurable(IOnlineDevice5 device);
	}
}
