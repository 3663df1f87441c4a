// Stand-in for the host platform: a gateway connection with timeouts and name resolution.
using System;

using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Core.Online.GwClient
{
    public interface IGatewayConnection4 : IGatewayConnection
    {
        IAsyncResult BeginConnect(AsyncCallback asyncCallback, uint uiInactivityTimeoutMs, object state);

        void SetCustomConnectionTimeout(int nTimeoutSeconds);

        IAsyncResult BeginResolveName(string stNodeName, uint uiTimeoutMs, bool bFinishWithFirstNode, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state);

        void EndResolveName(IAsyncResult asyncResult);

        void AdjustTimeout(uint uiRemainingTimeoutMs, IAsyncResult result, AdjustTimeoutUseCase usage);
    }
}
