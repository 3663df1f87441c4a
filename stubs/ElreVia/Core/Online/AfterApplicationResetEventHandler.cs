// Stand-in for the host platform: raised after an application was reset.

namespace _3S.ElreVia.Core.Online
{
    public delegate void AfterApplicationResetEventHandler(object sender, OnlineEventArgs e);
}
