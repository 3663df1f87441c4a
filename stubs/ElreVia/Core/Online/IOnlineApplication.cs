// Stand-in for the host platform: an application as the online manager sees it.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineApplication
    {
        bool IsLoggedIn { get; }

        /// <summary>The connection to the application's device.</summary>
        IOnlineDevice OnlineDevice { get; }

        /// <summary>Writes the application's download (its boot application) with the writer.</summary>
        void StreamDownloadCommand(System.IO.BinaryWriter writer);
    }
}
