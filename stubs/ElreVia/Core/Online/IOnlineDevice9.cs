// Stand-in for the host platform: one version of the OnlineDevice interface: services written as they are, the communication buffer's size.
using System;

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice9 : IOnlineDevice5
    {
        int CommunicationBufferSize { get; }

        IAsyncResult BeginExecuteService(IServiceWriter writer, AsyncCallback callback, object state);
    }
}
