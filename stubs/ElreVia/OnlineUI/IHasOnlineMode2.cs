// Stand-in for the host platform: a view with an online mode that the user picks (the online state it selects).
namespace _3S.ElreVia.OnlineUI
{
    public interface IHasOnlineMode2 : IHasOnlineMode
    {
        bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState);
    }
}
