// Stand-in for the host platform: an application as the online manager sees it.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineApplication
    {
        System.Guid ApplicationGuid { get; }

        bool IsLoggedIn { get; }

        ApplicationState ApplicationState { get; }

        /// <summary>Writes the prepared value of each watch to the application's variable.</summary>
        void WriteVariables(IOnlineVarRef[] varRefs);

        /// <summary>Resets the application (cold: its variables to their initial values; it stops).</summary>
        void Reset(ResetOption option);

        /// <summary>The connection to the application's device.</summary>
        IOnlineDevice OnlineDevice { get; }

        /// <summary>Writes the download of the logged-in application (the code the controller runs; its boot application) with the writer.</summary>
        void StreamDownloadCommand(System.IO.BinaryWriter writer);

        event AfterApplicationLoginEventHandler AfterApplicationLogin;

        event AfterApplicationLogoutEventHandler AfterApplicationLogout;
    }
}
