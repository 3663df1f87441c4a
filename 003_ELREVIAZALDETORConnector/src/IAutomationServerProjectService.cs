using _3S.ElreVia.Core.Components;
namespace ELREVIA.ZALDETOR.Connector
{
    /// <summary>
    /// A reference to a ELREVIA Automation Server project.
    /// This is a simple container that will be injected into the projects
    /// </summary>
    [ReleasedInterface]
    public interface IZaldetorServerReference
    {
        /// <summary>
        /// The base url of the ELREVIA server
        /// </summary>
        System.Uri ServerUrl { get; }

        /// <summary>
        /// Id of the project stored in the ELREVIA Automation Server
        /// </summary>
        long ProjectId { get; }

        /// <summary>
        /// Name of the project stored in the ELREVIA Automation Server
        /// </summary>
        string ProjectName { get; }

        /// <summary>
        /// The commit id that the local changes are based on
        /// </summary>
        long BaseCommit { get; }

        /// <summary>
        /// The commit message of the base commit
        /// </summary>
        string BaseCommitMessage { get; }
        
        /// <summary>
        /// Hash of the project when the base project was created.
        /// This is used to detect if the user performs an undo to the base commit.
        /// </summary>
        string BaseProjectHash { get; }
    }

    /// <summary>
    /// Eventargs used for the event that is triggered when a new connection is made or removed
    /// </summary>
    [ReleasedClass]
    public class ZaldetorRefChangedEventArgs: System.EventArgs
    {
        /// <summary>
        /// Project handle of the project affected
        /// </summary>
        public int ProjectHandle { get; }

        /// <summary>
        /// The new Reference or null if the project got disconnected
        /// </summary>
        public IZaldetorServerReference NewRef { get; }

        /// <summary>
        /// The previous reference, as it was before this event was triggered
        /// </summary>
        public IZaldetorServerReference OldRef { get; }

        /// <summary>
        /// Both references may be null, so one event type covers connect, disconnect and a change
        /// of reference. A null OldRef marks a new connection and a null NewRef marks a disconnect.
        /// </summary>
        public ZaldetorRefChangedEventArgs(int projectHandle, IZaldetorServerReference newRef, IZaldetorServerReference oldRef)
        {
            // The arguments are stored as given, without null checks or copying. A handler sees
            // the same reference objects the raiser passed in.
            NewRef = newRef;
            OldRef = oldRef;
            // ProjectHandle identifies which open project changed. Handlers should compare it with
            // their own project before acting, because the event is not scoped to one project.
            ProjectHandle = projectHandle;
        }
    } 

    /// <summary>
    /// This interface provides functions and events related to the ELREVIA automation server connection
    /// </summary>
    [ReleasedInterface]
    public interface IAutomationServerProjectService
    {
        /// <summary>
        /// Tries to retrieve a reference to the project
        /// </summary>
        /// <param name="projectHandle">the project to check for a connection</param>
        /// <param name="migrationNeeded">will be set to true if a migration from ELREVIA Versioning is needed,
        /// the method will return false in this case</param>
        /// <returns>true if the project has an active connection, false otherwise</returns>
        bool IsProjectConnected(int projectHandle, out bool migrationNeeded);

        /// <summary>
        /// Shorthand for <see cref="IsProjectConnected(int,out bool)"/> when you're not interested in migrationNeeded value
        /// </summary>
        bool IsProjectConnected(int projectHandle);

        /// <summary>
        /// Tries to get the reference to the ELREVIA Automation Server that is stored in the project
        /// </summary>
        /// <param name="projectHandle">The project to query</param>
        /// <param name="zaldetorRef"> holds the ELREVIA Server reference that is stored in the ELREVIA project,
        /// or null if there is none</param>
        /// <returns>true if the project is connected</returns>
        /// <seealso cref="IsProjectConnected(int,out bool)"/>
        bool TryGetZaldetorRef(int projectHandle, out IZaldetorServerReference zaldetorRef);

        /// <summary>
        /// Returns the reference to the ELREVIA Automation Server that is stored in the project,
        /// or null if there is no connection
        /// </summary>
        IZaldetorServerReference GetZaldetorRef(int projectHandle);

        /// <summary>
        /// Deletes the connection between the project and the ELREVIA Automation Server
        /// If this project is connected to a repository open (cloned into a folder)
        /// the connection to the ELREVIA Automation Server will also be removed from
        /// the repository.
        /// </summary>
        /// <param name="projectHandle">The project that should be disconnected</param>
        void DisconnectProject(int projectHandle);

        /// <summary>
        /// Saves the primary project.
        /// If the primary project has unsaved changes the user will be asked if 
        /// he wants to save the project before a Commit/Publish is made. 
        /// </summary>      
        void EnsurePrimaryProjectIsSaved();

        /// <summary>
        /// Some action has changed the connection between the local project and the ELREVIA Automation Server.
        /// This can be the creation of a new connection, or disconnect. 
        /// You'll have to get the new reference with the <see cref="TryGetZaldetorRef(int,out IZaldetorServerReference)"/> method.
        /// </summary>
        event System.EventHandler<ZaldetorRefChangedEventArgs> ZaldetorRefChanged;
    }
}
