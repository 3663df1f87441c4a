// Stand-in for the host platform: what the online UI offers a view that selects its online state.
namespace _3S.ElreVia.OnlineUI
{
    public interface IOnlineUIServices
    {
    }
}
