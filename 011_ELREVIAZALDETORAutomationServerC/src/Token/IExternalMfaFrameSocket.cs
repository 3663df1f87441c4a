/*
 * Adds to the WebSocket contract methods that send and read AbstractMfaMessage values instead of
 * raw byte segments, plus a flag telling whether the socket is connected.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Utils;
using ELREVIA.ZALDETOR.AutomationServerCommon.WebSocket;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Token
{
    public interface IExternalMfaFrameSocket : IWebSocket
    {
        Task SendFrameAsync(AbstractMfaMessage message, CancellationToken token = default);
        Task<AbstractMfaMessage> ReadFrameAsync(CancellationToken token = default);
        bool IsConnected { get; }
    }
}
