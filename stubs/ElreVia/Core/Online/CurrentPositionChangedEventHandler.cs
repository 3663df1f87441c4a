// Stand-in for the host platform: raised when the position an application is stopped at changes.

namespace _3S.ElreVia.Core.Online
{
    public delegate void CurrentPositionChangedEventHandler(object sender, OnlineEventArgs e);
}
