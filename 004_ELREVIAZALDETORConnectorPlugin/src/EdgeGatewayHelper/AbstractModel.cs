using System;
using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.Connector.Plugin.EdgeGatewayHelper
{
	/// <summary>
	/// Disposable model behind the edge gateway dialog; it holds the last values read from the
	/// device and the server.
	/// </summary>
	public interface IEdgeConfigurationModel : IDisposable
	{
		/// <summary>
		/// Notification that the UI should recalculate all content shown.
		/// </summary>
		/// <remarks>
		/// Can be called after a <c>CheckRefresh...</c> or <c> ...Edge...</c> operation finishes to allow the UI
		/// to update itself.
		/// </remarks>
		event EventHandler<EventArgs> ModelUpdated;

		/// <summary>
		/// Error message shown if a <see cref="RealEdgeConfigurationModel.CheckRefreshEdgeGateway"/> check was not
		/// able to read the values from the remote edge gateway.
		/// </summary>
		string EdgeErrorMessage { get; }

		/// <summary>
		/// GW address currently shown.
		/// </summary>
		string GatewayAddress { get; }

		/// <summary>
		/// GW port currently shown.
		/// </summary>
		ushort? GatewayPort { get; }

		// edge member

		/// <summary>
		/// Edge server URL currently shown.
		/// </summary>
		Uri EdgeServerUrl { get; }

		/// <summary>
		/// Indicator whether the remote device is in config mode.
		/// </summary>
		bool EdgeConfigModeEnabled { get; }

		/// <summary>
		/// Indicator whether the remote device allows communication (the EdgeGateway.Allow flag).
		/// </summary>
		/// <remarks>
		/// The device will still connect to Gateways defined in the server and use that to
		/// establish connections to devices in <see cref="Gateways"/>. This can even if the device is shown as "offline"
		/// by the server (because it is no <em>directly</em> connected to the server).
		/// </remarks>
		bool EdgeCommunicationStateEnabled { get; }
		/// <summary>
		/// Certificate details of the edge device as last read, shown as text in the UI.
		/// </summary>
		string EdgeCertificateInfo { get; }
		string EdgeCertificateProblems { get; }
		string EdgeCertificateThumbPrint { get; }
		string EdgeDeviceName { get; }
		string EdgeVendorName { get; }
		string EdgeVersionInfo { get; }
		string EdgeNodeName { get; }
		Utilities.TargetIdentification EdgeTargetId { get; }
		string EdgeTargetIdTypeInfo { get; }

		// proxy on edge

		/// <summary>
		/// Proxy URI currently configured on the edge device.
		/// </summary>
		Uri ProxyUrl { get; }

		/// <summary>
		/// Proxy user name currently configured on the edge device.
		/// </summary>
		string ProxyUser { get; }

		/// <summary>
		/// Proxy password currently configured on the edge device.
		/// </summary>
		string ProxyPassword { get; }

		// server member

		/// <summary>
		/// Server URL reported by the UI, parsed and normalized by <see cref="CheckRefreshServer"/>.
		/// </summary>
		Uri CheckedServerUrl { get; }
		/// <summary>
		/// Edge gateways the server reports; EdgeMatch is the entry that belongs to the current
		/// device, if any.
		/// </summary>
		IReadOnlyList<IEdgeInfo> KnownEdgeGateways { get; }
		IEdgeInfo EdgeMatch { get; }
		/// <summary>
		/// Results of the last server check, kept as text so the UI can show them without
		/// rethrowing.
		/// </summary>
		string ServerCertInfo { get; }
		string ServerCertError { get; }
		string ServerCheckError { get; }

		// comparison and results

		/// <summary>
		/// Flags indicating the actions the user can perform.
		/// </summary>
		PossibleActions PossibleActions { get; }

		/// <summary>
		/// Retrives and analyzes the current configuration from the remote device and server
		/// and updates our state accordingly.
		/// </summary>
		/// <remarks>
		/// Must currently be called once after construction to load the current server state.
		/// </remarks>
		System.Threading.Tasks.Task CheckRefreshEdgeGateway(_3S.ElreVia.Core.IProgressCallback progressCallback, string gatewayAddress, ushort gatewayPort, bool verifyServer = true);
		/// <summary>
		/// Parses and checks the server URL entered in the UI and sets CheckedServerUrl and the
		/// server-related fields.
		/// </summary>
		System.Threading.Tasks.Task CheckRefreshServer(_3S.ElreVia.Core.IProgressCallback progressCallback, Uri serverUrl);

		/// <summary>
		/// Connects the device to the configured server and registers it as an edge gateway.
		/// </summary>
		/// <param name="name">A suitable node name on the server which may or may not be LEADED by a hardware serial number! [no UI edit]</param>
		/// <param name="description">An additional user defined description</param>
		/// <param name="proxyUrl">Proxy URL for server communication</param>
		/// <param name="proxyUser">Username for proxy authentication</param>
		/// <param name="proxyPassword">Password for proxy authentication</param>
		System.Threading.Tasks.Task ConnectToServer(_3S.ElreVia.Core.IProgressCallback progressCallback, Uri serverUrl, string name, string description, Uri proxyUrl, string proxyUser, string proxyPassword, bool autoDisableConfigMode = true);
		/// <summary>
		/// Reuses an existing server entry for this device instead of registering a new node.
		/// </summary>
		System.Threading.Tasks.Task ReplaceEdgeGateway(_3S.ElreVia.Core.IProgressCallback progressCallback, IEdgeInfo existing, Uri proxyUrl, string proxyUser, string proxyPassword, bool autoDisableConfigMode = true);
		System.Threading.Tasks.Task RenewCertificate(_3S.ElreVia.Core.IProgressCallback progressCallback, bool autoDisableConfigMode = true);
		/// <summary>
		/// When refreshAfterwards is set, the model reloads its state after the change so that
		/// PossibleActions stays current.
		/// </summary>
		System.Threading.Tasks.Task DisableCommunicationState(_3S.ElreVia.Core.IProgressCallback progressCallback, bool autoDisableConfigMode = true, bool refreshAfterwards = true);
		System.Threading.Tasks.Task EnableCommunicationState(_3S.ElreVia.Core.IProgressCallback progressCallback, bool autoDisableConfigMode = true, bool refreshAfterwards = true);
		System.Threading.Tasks.Task RepairReconnect(_3S.ElreVia.Core.IProgressCallback progressCallback, Uri proxyUrl, string proxyUser, string proxyPassword, bool autoDisableConfigMode = true);
		System.Threading.Tasks.Task DisconnectEdge(_3S.ElreVia.Core.IProgressCallback progressCallback, bool autoDisableConfigMode = true, bool refreshAfterwards = true);
		System.Threading.Tasks.Task SaveProxySettings(_3S.ElreVia.Core.IProgressCallback progressCallback, Uri proxyUrl, string proxyUser, string proxyPassword, bool autoDisableConfigMode = true, bool refreshAfterwards = true);
		/// <summary>
		/// Leaves config mode on the device; the other operations do this on their own when
		/// autoDisableConfigMode is true.
		/// </summary>
		System.Threading.Tasks.Task DisableConfigMode(_3S.ElreVia.Core.IProgressCallback progressCallback);
		void ShowEdgeOnServer(IEdgeInfo info);
		void ScanEdgeOnServer(IEdgeInfo info);
		/// <summary>
		/// Builds the server web address for the given edge entry; startScan adds a request to scan
		/// it.
		/// </summary>
		string CraftEdgeServerUrl(IEdgeInfo info, bool startScan = false);
	}

	/// <summary>
	/// We don't want to expose the SDK model bindings here directly, but instead expose just some pieces we need,
	/// so that we can change the underlying binding later.
	/// </summary>
	public interface IEdgeInfo : IEquatable<IEdgeInfo>
	{
		/// <summary>
		/// Unsanitized node name by the client. Leading serial numbers may be used by client UI for cosmetic reasons.
		/// </summary>
		string Name { get; }
		/// <summary>
		/// Server-side node id, used together with the thumbprint to identify the gateway.
		/// </summary>
		long Id { get; }
		/// <summary>
		/// Server needs to know this to connect to the gateway
		/// </summary>
		/// <value>The thumbprint.</value>
		string CertThumbprint { get; }
		/// <summary>
		/// Second certificate reference held next to CertThumbprint.
		/// </summary>
		string SecondaryCert { get; }
		string Description { get; }

		/// <summary>
		/// Only for debug purposes!
		/// </summary>
		string ReprString { get; }
	}

	/// <summary>
	/// Bit flags, so several actions can be offered at once; test them with HasFlag or a mask, not
	/// with equality.
	/// </summary>
	[Flags]
	public enum PossibleActions : long
	{
		/// <summary>
		/// No action is possible, for example before the first refresh has run.
		/// </summary>
		None								= 0,
		/// <summary>A device is configured for gateway mode (or not), but not connected to a server</summary>
		ConnectToServer					= 0b0000_0000_0001,
		/// <summary>A device is connected to an Automation Server instance</summary>
		ReplaceEdgeGateway				= 0b0000_0000_0010,
		/// <summary>A device is connected to an Automation Server instance</summary>
		DisconnectEdge						= 0b0000_0000_0100,
		/// <summary>A device is connected to an Automation Server instance</summary>
		RefreshCertificate				= 0b0000_0000_1000,
		/// <summary>A device is connected to an Automation Server instance</summary>
		DisableCommunicationState		= 0b0000_0001_0000,
		/// <summary>A device is connected to an Automation Server instance</summary>
		EnableCommunicationState		= 0b0000_0010_0000,
		/// <summary>A device is connected to an Automation Server instance</summary>
		RepairReconnect					= 0b0000_0100_0000,
		/// <summary>The device is still in config mode (once we finished changing settings, we should remove it)</summary>
		DisableConfigMode					= 0b0000_1000_0000,
		/// <summary>Changes to the proxy settings are possible</summary>
		ConfigureProxySettings			= 0b0001_0000_0000,
	}
}
