using ELREVIA.ZALDETOR.Connector.Plugin.Base;
using System;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    /// <summary>
    /// This Service connects the client to the ELREVIA Automation Server.
    /// </summary>
	public interface ICASConnectionService
    {
        /// <summary>
        /// Gets a connected client; request that have been made and not been authenticated before are authenticated now.
        /// </summary>
        /// <param name="baseUrl"> The url of the ELREVIA Automation Server.</param>
        /// <param name="createIfNotExists">Determines whether a new <see cref="IBasicClient"/> should be created if no client exists.</param>
        /// <returns>The client instance from the Automation Server.</returns>
        IBasicClient GetClient(Uri baseUrl, bool createIfNotExists = true);

        /// <summary>
        /// Gets all clients.
        /// </summary>
        /// <returns>The list of all clients.</returns>
        IList<IBasicClient> GetAllClients();
			
        /// <summary>
        /// Creates a new web socket connection to a given url.
        /// </summary>
        /// <param name="url">The url of the tasker endpoint.</param>
        /// <param name="configureOption">Optional option parameter that allows initializing web socket options.</param>
        /// <param name="connectToken">The token to cancel the connecting process.</param>
        /// <returns>The established web socket connection as an awaitable task.</returns>
        Task<WebSocket> ConnectWebSocketAsync(Uri url, Action<ClientWebSocketOptions> configureOption, CancellationToken connectToken);
    }
}
