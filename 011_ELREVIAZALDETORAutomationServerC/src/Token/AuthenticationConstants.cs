using System;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Token
{
    /// <summary>
    /// Some constants related to authentication.
    /// </summary>
    public static class AuthenticationConstants
    {
        /// <summary>
        /// This is the name used for the session cookie. At the time of implementation, this wasn't configurable through our
        /// IdentityServerOptions and is now static.
        /// </summary>
        public const string AuthCookieName = "zaldetor_authentication";

        /// <summary>
        /// According to https://github.com/IdentityModel/IdentityModel/blob/c4a48b27f13d21442ed028064bacc924d5360530/src/IdentityModel/Constants.cs#L102
        /// </summary>
        public const string PkceHeaderName = "Sec-Zaldetor-Pkce-Code-Challenge";

        /// <summary>
        /// Header for authentication against REST endpoint that (only during MFA flow) are usually accessed with the cookie.
        /// </summary>
        public const string MfaSecureClientTokenHeaderName = "Sec-Zaldetor-Mfa-Session-Token";

        /// <summary>
        /// Same as <see cref="MfaSecureClientTokenHeaderName"/> but only allowed for web application clients.
        /// </summary>
        public const string MfaWebAppTokenHeaderName = "WebApp-Mfa-Session-Token";

        /// <summary>
        /// The allowed version of the MFA protocol.
        /// </summary>
        public static readonly Version MfaProtocolVersion = new Version(1, 0, 0, 0);

        /// <summary>
        /// External client (not web app) MFA websocket endpoint.
        /// </summary>
        public const string MfaExternalClientWebSocketPath = "/api/ws/externalclientmfa";

        /// <summary>
        /// Special protocol headder value required for this web socket endpoint.
        /// </summary>
        public const string MfaExternalClientWebSocketProtocol = "externalclientauth.elrevia.com";

        /// <summary>
        /// Query parameter to tell the server the MFA token.
        /// </summary>
        public const string MfaTokenQueryParameterName = "mfa_session_token";

        /// <summary>
        /// Query parameters to tell the server the client name.
        /// </summary>
        public const string MfaClientNameQueryParameterName = "client_name";
    }
}
