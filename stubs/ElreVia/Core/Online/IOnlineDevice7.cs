// Stand-in for the host platform: one version of the OnlineDevice interface: the device's users and their rights.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice7 : IOnlineDevice6
    {
        IDeviceUserManagement CreateUserManagement();

        IDeviceRightsManagement CreateRightsManagement();
    }
}
