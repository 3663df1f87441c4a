// Stand-in for the host platform: an application is about to log out; a handler may cancel it.
namespace _3S.ElreVia.Core.Online
{
    public delegate void BeforeApplicationLogoutEventHandler(object sender, OnlineCancelEventArgs e);
}
