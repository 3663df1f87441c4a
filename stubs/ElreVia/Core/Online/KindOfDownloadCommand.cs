// Stand-in for the host platform: what a download does with the application on the controller
// (the command that downloaded an application).
namespace _3S.ElreVia.Core.Online
{
    public enum KindOfDownloadCommand
    {
        /// <summary>The whole application is downloaded.</summary>
        Download,
        /// <summary>Only the changes are downloaded while the application runs.</summary>
        OnlineChange,
        UpdateOnlineChange,
        Transfer,
        Other,
        // The kinds of a drive's download: none, its code, its boot application.
        None,
        Code,
        Boot,
    }
}
