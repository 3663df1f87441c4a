// Stand-in for the host platform: a gateway channel that carries a TLS session: the secure stream sends its ciphertext through it.
using System;
using System.IO;

namespace _3S.ElreVia.Core.Security
{
    public interface ISecureChannel
    {
        /// <summary>The id of the secure request whose ciphertext is being sent.</summary>
        uint CurrentSecureRequestID { get; }

        /// <summary>Sends a request as it is (no TLS).</summary>
        IAsyncResult BeginInternalSendRequest(AsyncCallback asyncCallback, object state, Stream request);

        Stream EndSendRequest(IAsyncResult result);
    }
}
