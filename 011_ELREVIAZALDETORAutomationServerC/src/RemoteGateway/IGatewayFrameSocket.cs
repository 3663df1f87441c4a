using System.Threading;
using System.Threading.Tasks;
using ELREVIA.ZALDETOR.AutomationServerCommon.WebSocket;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    /// <summary>
    /// An interface for the GatewayFrameSocket. Mostly intended for unit tests.
    /// </summary>
    public interface IGatewayFrameSocket : IWebSocketBase
    {
        /// <summary>
        /// Sends one whole message as a frame. The token cancels the wait.
        /// </summary>
        Task SendFrameAsync(AbstractGatewayMessage message, CancellationToken token = default);

        /// <summary>
        /// Returns the next whole message that is read from a frame.
        /// </summary>
        Task<AbstractGatewayMessage> ReadFrameAsync(CancellationToken token = default);
        bool IsConnected { get; }
    }
}
