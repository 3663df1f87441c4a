// Stand-in for the host platform: one version of the OnlineDevice interface: the monitoring services of variables and addresses.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice14 : IOnlineDevice13
    {



        IList<byte> CreateMonitoring2ReadByteCode(IVarRef varRef, out uint uiByteSize);

    }
}
