/*
 * Client lookup per base URL that optionally creates missing clients, lists all clients, and opens
 * WebSockets with configurable options and cancellation.
 */
using ELREVIA.ZALDETOR.Connector.Plugin.Base;
using System;
using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	public interface IZaldetorConnectionService
	{
		IBasicClient GetClient(Uri baseUrl, bool createIfNotExists = true);
		IList<IBasicClient> GetAllClients();
		System.Threading.Tasks.Task<System.Net.WebSockets.WebSocket> ConnectWebSocketAsync(Uri url, Action<System.Net.WebSockets.ClientWebSocketOptions> configureOption, System.Threading.CancellationToken connectToken);
	}
}
