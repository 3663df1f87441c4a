// Stand-in for the host platform: raised before a device is logged out; a handler may cancel it.

namespace _3S.ElreVia.Core.Online
{
    public delegate void BeforeDeviceLogoutEventHandler(object sender, OnlineCancelEventArgs e);
}
