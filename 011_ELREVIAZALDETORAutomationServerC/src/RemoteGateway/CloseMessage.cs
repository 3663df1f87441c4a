/*
 * Gateway message standing for a WebSocket close, with its status and description.
 * GatewayFrameSocket also builds one when a close frame arrives where a payload was expected.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Utils;
using System.Net.WebSockets;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    public class CloseMessage : AbstractGatewayMessage, IWebSocketCloseMessage
    {
        public CloseMessage() { }

        public CloseMessage(WebSocketCloseStatus closeStatus, string? message)
        {
            CloseStatus = closeStatus;
            Message = message;
        }

        public WebSocketCloseStatus CloseStatus { get; set; }
        public string? Message { get; set; }
    }
}
