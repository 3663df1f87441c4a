// Stand-in for the host platform: a communication channel to a device through a gateway.
using System;
using System.IO;

using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Core.Online.GwClient
{
    public interface IChannel
    {
        IDeviceAddress Address { get; }

        bool IsConnected { get; }

        TargetByteOrder ByteOrder { get; }

        int CommunicationBufferSize { get; }

        IAsyncResult BeginConnect(AsyncCallback asyncCallback, object state);

        void EndConnect(IAsyncResult result);

        IAsyncResult BeginDisconnect(AsyncCallback asyncCallback, object state);

        void EndDisconnect(IAsyncResult result);

        Stream CreateRequestStream();

        IAsyncResult BeginSendRequest(AsyncCallback asyncCallback, object state, Stream request);

        Stream EndSendRequest(IAsyncResult result);
    }
}
