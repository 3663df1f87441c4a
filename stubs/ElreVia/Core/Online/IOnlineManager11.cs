// Stand-in for the host platform: one version of the OnlineManager interface.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineManager11 : IOnlineManager8
    {
        /// <summary>Raised after an application (GuidObject) was downloaded.</summary>
        event AfterApplicationDownload2EventHandler AfterApplicationDownload2;
    }
}
