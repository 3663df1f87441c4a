// Stand-in for the host platform: raised while variables of an application are forced.

namespace _3S.ElreVia.Core.Online
{
    public delegate void OnForcingVariablesEventHandler(object sender, OnlineEventArgs e);
}
