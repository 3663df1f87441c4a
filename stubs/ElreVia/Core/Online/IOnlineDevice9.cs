// Stand-in for the host platform: one version of the OnlineDevice interface: services of other protocols, the communication buffer's size.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice9 : IOnlineDevice8
    {
        int CommunicationBufferSize { get; }

        ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand, int nProtocolId);

        ICustomServiceWriter CreateCustomService(long lCommandGroup, int nCommand, int nProtocolId);
    }
}
