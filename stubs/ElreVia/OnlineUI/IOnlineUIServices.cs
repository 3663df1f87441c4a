// Stand-in for the host platform: the online UI's services handed to a view.
using System;

namespace _3S.ElreVia.OnlineUI
{
    public interface IOnlineUIServices
    {
        bool SelectOnlineState(int nProjectHandle, Guid objectGuid, out _3S.ElreVia.OnlineUI.OnlineState onlineState);
    }
}
