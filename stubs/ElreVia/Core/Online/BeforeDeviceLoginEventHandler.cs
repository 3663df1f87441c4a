// Stand-in for the host platform: raised before a device is logged in; a handler may cancel it.

namespace _3S.ElreVia.Core.Online
{
    public delegate void BeforeDeviceLoginEventHandler(object sender, OnlineCancelEventArgs e);
}
