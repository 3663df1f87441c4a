// Stand-in for the host platform: raised before the boot application of an application is written offline.

namespace _3S.ElreVia.Core.Online
{
    public delegate void BeforeOfflineBootApplicationEventHandler(object sender, OnlineEventArgs e);
}
