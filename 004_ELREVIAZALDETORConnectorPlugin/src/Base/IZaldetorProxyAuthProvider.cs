/*
 * Contracts for proxy authentication: creating or ending a session per client callback, and
 * exposing a proxy's URI and credentials.
 */
using System;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Base
{
    public interface IZaldetorProxyAuthProvider
    {
        IZaldetorAuthenticationProviderSession CreateSession(IBasicClientAuthCallback client);
        void Logout(IBasicClientAuthCallback client);
    }

    public interface IProxyProvider
    {
        Uri Uri { get; }
        string Username { get; }
        string Password { get; }
    }
}
