// Stand-in for the host platform: one version of the OnlineDevice interface.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice23 : IOnlineDevice19
    {
        /// <summary>Ends the connection at once, whatever is logged in through it.</summary>
        void ForceDisconnect();
    }
}
