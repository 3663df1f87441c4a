// Stand-in for the host platform: raised when the operating state of an application changes.

namespace _3S.ElreVia.Core.Online
{
    public delegate void OperatingStateChangedEventHandler(object sender, OnlineEventArgs e);
}
