/*
 * Message types exchanged over the external-client MFA WebSocket, all deriving from
 * AbstractMfaMessage so the settings from MfaMessageSerializationBinder can handle them. A request
 * carries the client name, PKCE code verifier and flow version. The response carries a login UI
 * URL, and the success message carries token info and a session token. A close message carries a
 * WebSocket status and text.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Net.WebSockets;
using ELREVIA.ZALDETOR.AutomationServerCommon.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Token
{
    public abstract class AbstractMfaMessage
    {
        protected AbstractMfaMessage()
        {
        }
    }

    public class MfaAuthRequest : AbstractMfaMessage
    {
        [JsonConverter(typeof(VersionConverter))]
        public Version MfaClientFlowVersion { get; set; } = AuthenticationConstants.MfaProtocolVersion;

        public string ClientName { get; set; } = string.Empty;
        public string CodeVerifier { get; set; } = string.Empty;
    }

    public class MfaAuthResponse : AbstractMfaMessage
    {
        public string LoginUiUrl { get; set; } = string.Empty;
    }

    public class MfaAuthSuccess : AbstractMfaMessage
    {
        /// <summary>
        /// Newtonsoft uses this constructor when reading JSON. It matches the tokenInfo and
        /// sessionToken parameters to the properties of the same names.
        /// </summary>
        [JsonConstructor]
        public MfaAuthSuccess(TokenInfo tokenInfo, string sessionToken)
        {
            TokenInfo = tokenInfo;
            SessionToken = sessionToken;
        }

        public TokenInfo TokenInfo { get; set; }

        /// <summary>
        /// The important other part of the result of user login (and MFA flow): The session token.
        /// </summary>
        public string SessionToken { get; set; }
    }

    public class MfaCloseMessage : AbstractMfaMessage, IWebSocketCloseMessage
    {
        /// <summary>
        /// These are custom codes in the 4000–4999 range, which the WebSocket standard leaves for
        /// application use. They are cast because the enum has no named members for them.
        /// </summary>
        public const WebSocketCloseStatus TimeoutCloseStatus = (WebSocketCloseStatus) 4408;
        public const WebSocketCloseStatus UserCancelledCloseStatus = (WebSocketCloseStatus) 4410;

        public WebSocketCloseStatus CloseStatus { get; set; }
        public string? Message { get; set; }

        public MfaCloseMessage()
        {
        }
        public MfaCloseMessage(WebSocketCloseStatus closeStatus, string message)
        {
            CloseStatus = closeStatus;
            Message = message;
        }
    }

    public class MfaMessageSerializationBinder : AbstractJsonSerializationBinder<AbstractMfaMessage>
    {
        /// <summary>
        /// Created once when the class is first used, then shared. ExternalMfaFrameSocket reads
        /// these settings for every frame.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = CreateSettings(new MfaMessageSerializationBinder());
    }
}
