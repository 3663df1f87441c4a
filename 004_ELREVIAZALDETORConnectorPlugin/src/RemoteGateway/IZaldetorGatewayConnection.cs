using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Online.GwClient;
using ELREVIA.ZALDETOR.Connector.Plugin.Base;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Communication;
using ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway;
using System.Threading.Tasks;

namespace ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway
{
	/// <summary>
	/// Public interface for access to remote Gateway features.
	/// <para>
	/// As of SP15P2 this is an <em>internal API</em> and may change as needed.
	/// </para>
	/// </summary>
	public interface IZaldetorGatewaySyncService
	{
		/// <summary>
		/// Pairs each local gateway with its server node after synchronizing them with the server
		/// at the given URL.
		/// </summary>
		Task<IReadOnlyList<Tuple<_3S.ElreVia.Core.Online.IGateway, CommunicationNodeModelBinding>>> SynchronizeGatewaysAsync(Uri serverUrl, _3S.ElreVia.Core.IProgressCallback progress);
	}

	/// <summary>
	/// Public interface for WebSocket gateway features.
	/// </summary>
	internal interface IZaldetorGatewayConnection : IGatewayConnection4
	{
		/// <summary>
		/// Internal state of connection; may not match <see cref="IGatewayConnection.IsConnected"/>.
		/// </summary>
		bool IsConnectedInternal { get; }
		/// <summary>
		/// The WebSocket connection underneath; requests and channels go through it.
		/// </summary>
		IWebSocketAsyncConnection Connection { get; }
		Task<TResponse> SendRequestAsync<TResponse>(AbstractRequestWithResponse<TResponse> request)
			where TResponse : AbstractFinalResponse;
		/// <summary>
		/// Channels must be registered so that responses and notifications can reach them;
		/// unregister them when they close.
		/// </summary>
		void RegisterChannel(AsyncGatewayChannel asyncGatewayChannel);
		void UnregisterChannel(AsyncGatewayChannel asyncGatewayChannel);
	}

	/// <summary>
	/// Shares WebSocket connections per server URL so that several gateways do not open duplicate
	/// sockets.
	/// </summary>
	internal interface IServerWebSocketConnectionPool
	{
		/// <summary>
		/// Returns an open connection for the URL or creates one; the idle timeout decides when an
		/// unused connection may be closed.
		/// </summary>
		Task<IWebSocketAsyncConnection> GetOrCreateConnectionAsync(Uri url, TimeSpan connectionTimeout, TimeSpan idleTimeout);
		/// <summary>
		/// Drops connections immediately, either all of them, those of one server, or those of one
		/// gateway.
		/// </summary>
		void ForceDisconnectAll();
		void ForceDisconnectServer(Uri serverUrl);
		void ForceDisconnectGateway(_3S.ElreVia.Core.Online.IGateway ourGateway);
		event EventHandler<GatewayNotificationEventArgs> GatewayNotificationArrived;
		event EventHandler<GatewayChannelEstablishedEventArgs> GatewayChannelEstablished;
		/// <summary>
		/// Reports only whether a connection exists for the URL; it does not say whether that
		/// connection is still connected.
		/// </summary>
		bool HasConnection(Uri url);
	}

	public interface IWebSocketAsyncConnection : IDisposable
	{
		/// <summary>
		/// Completes once the final response arrives; the second overload also hands each
		/// notification received before it to the handler.
		/// </summary>
		Task<TResponse> SendRequestAsync<TResponse>(AbstractRequestWithResponse<TResponse> request)
			where TResponse : AbstractFinalResponse;
		Task<TResponse> SendRequestAsync<TResponse, TNotification>(AbstractRequestWithResponse<TResponse> request, Action<TNotification> notificationHandler)
			where TResponse : AbstractFinalResponse;
		/// <summary>Ob unsere Connection prinzipiell zum Senden genutzt werden kann.</summary>
		bool IsConnected { get; }
		/// <summary>
		/// Raises the events that arrive on this connection once a request has completed.
		/// </summary>
		ITriggerZaldetorGatewayEvents EventManager { get; }
		Uri GatewayUrl { get; }
	}

	/// <summary>
	/// Public interface to the requests we can receive from a response <em>after a request has finished processing</em>.
	/// </summary>
	/// <remarks>
	/// Does not yet support authentication or session management.
	/// </remarks>
	public interface ITriggerZaldetorGatewayEvents
	{
		void RaiseGatewayNotificationEvent(GatewayNotificationEventArgs eventArgs);
		void RaiseGatewayChannelEstablishedEvent(GatewayChannelEstablishedEventArgs eventArgs);
	}
}
