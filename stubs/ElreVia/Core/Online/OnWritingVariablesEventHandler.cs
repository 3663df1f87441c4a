// Stand-in for the host platform: raised while variables of an application are written.

namespace _3S.ElreVia.Core.Online
{
    public delegate void OnWritingVariablesEventHandler(object sender, OnlineEventArgs e);
}
