// Stand-in for the host platform: an editor view that can show an online instance.
namespace _3S.ElreVia.OnlineUI
{
    public interface IHasOnlineMode
    {
        OnlineState OnlineState { get; }
    }
}
