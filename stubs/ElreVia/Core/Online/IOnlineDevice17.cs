// Stand-in for the host platform: one version of the OnlineDevice interface: the version of the device's runtime system.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice17 : IOnlineDevice16, IOnlineDevice11
    {
        Version RuntimeSystemVersion { get; }

    }
}
