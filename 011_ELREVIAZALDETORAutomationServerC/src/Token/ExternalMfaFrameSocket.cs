/*
 * Specializes a JSON frame socket for MFA messages over a WebSocket. It supplies the MFA
 * serializer settings and turns close frames into MfaCloseMessage objects.
 */
using System.Net.WebSockets;
using ELREVIA.ZALDETOR.AutomationServerCommon.Utils;
using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Token
{
    public class ExternalMfaFrameSocket: AbstractJsonFrameSocket<AbstractMfaMessage>, IExternalMfaFrameSocket
    {

        /// <summary>
        /// bufferSize defaults to 65536 bytes and is passed straight to the base class.
        /// </summary>
        public ExternalMfaFrameSocket(System.Net.WebSockets.WebSocket socket, int bufferSize = 65536) : base(socket, bufferSize)
        {
        }

        protected override JsonSerializerSettings JsonSettings => MfaMessageSerializationBinder.Settings;
        protected override AbstractMfaMessage CreateCloseMessage(WebSocketCloseStatus status, string? description)
        {
            return new MfaCloseMessage(status, description);
        }
    }
}
