// Stand-in for the host platform: one version of the OnlineDevice interface.

using System;
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice12 : IOnlineDevice10
    {
        IAsyncResult BeginExecuteThreadedService(IServiceWriter service, AsyncCallback callback, object state, int nThreadID);
    }
}
