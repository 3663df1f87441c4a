// Stand-in for the host platform: a channel with sends that need no message loop and with TLS.
using System;
using System.IO;

using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Core.Online.GwClient
{
    public interface IChannel4 : IChannel
    {
        IAsyncResult BeginThreadedSendRequest(AsyncCallback asyncCallback, object state, Stream request);

        Stream EndSendRequestWithoutActiveWait(IAsyncResult result, int nTimeoutSeconds);

        Stream CreateSecureRequestStream();
    }
}
