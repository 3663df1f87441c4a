// Stand-in for the host platform: a plug-in's online device that wraps the host's own connection to a device object.
using System;

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDeviceWrapper
    {
        void Initialize(Guid guidDeviceObject, IOnlineDevice onlinedeviceToWrap);
    }
}
