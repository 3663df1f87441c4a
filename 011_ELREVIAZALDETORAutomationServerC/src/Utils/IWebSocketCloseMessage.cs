/*
 * Pairs a WebSocket close status with a text message.
 */
using System.Net.WebSockets;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Utils
{
    public interface IWebSocketCloseMessage
    {
        WebSocketCloseStatus CloseStatus { get; }
        string Message { get; }

    }
}
