/*
 * Contract for per-client authentication. It prepares each HTTP request or websocket and returns
 * whether it may proceed, then takes a failure or success report so credentials can be retried or
 * confirmed.
 */
using System.Net;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Base
{
	public interface IZaldetorAuthenticationProviderSession
	{
		Task<bool> NewRequestAsync(HttpWebRequest request, CancellationToken token);
		Task<bool> NewRequestAsync(ClientWebSocket webSocket, bool internalAuthCall, CancellationToken token);
		Task<bool> HandleFailureAsync(HttpWebResponse response, CancellationToken token);
		void HandleSuccess();
	}
}
