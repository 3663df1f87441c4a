// Stand-in for the host platform: one version of the OnlineApplicationObject interface.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineApplicationObject3 : IOnlineApplicationObject2
    {
        bool OnlineChangePossible { get; }
    }
}
