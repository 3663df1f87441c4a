using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ProjectArchive;
using _3S.ElreVia.VersionCompatibilityManager;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    /// <summary>
    /// Service for performing common workflow task for the connection between the Automation Server and
    /// the connector.
    /// </summary>
    public interface ICASWorkflowService
    {
        /// <summary>
        /// Checks in the new project to the configured server.
        /// </summary>
        /// <param name="nProjectHandle">This project.</param>
        /// <param name="serverUrl">The zaldetor server url.</param>
        /// <param name="stNewProjectName">The project name to override the current project name.</param>
        /// <param name="stCommitMessage">The commit message.</param>
        /// <param name="applications">Bootable Applications in this project, generated using <see cref="PreCheckApplications(int, IZaldetorBootAppCheckCallback)" /></param>
        /// <param name="projectArchiveItems">All Project items from Project Archive.</param>
        /// <param name="progress">Callback to report progress, may be null.</param>
        /// <param name="retryInformation">Retry information.</param>
        void ConnectProjectToServer(int nProjectHandle, Uri serverUrl, string stNewProjectName, string stCommitMessage, IReadOnlyCollection<IMetaObjectStub> applications, IReadOnlyCollection<JsonItemImpl> projectArchiveItems, IProgressCallback progress = null, ProjectSyncRetryInformation retryInformation = null);

        /// <summary>
        /// Creates a new commit out of the current project state.
        /// </summary>
        /// <param name="nProjectHandle">This project.</param>
        /// <param name="serverUrl">The zaldetor server url.</param>
        /// <param name="projectId">The id of the project as present in Automation server.</param>
        /// <param name="stCommitMessage">The commit message.</param>
        /// <param name="applications">Bootable Applications in this project, generated using <see cref="PreCheckApplications(int, IZaldetorBootAppCheckCallback)" /></param>
        /// <param name="projectArchiveItems">All Project items from Project Archive.</param>
        /// <param name="progress">Callback to report progress, may be null.</param>
        /// <param name="retryInformation">Retry information.</param>
        IZaldetorCommitResult CommitProjectToServer(int nProjectHandle, Uri serverUrl, long projectId, string stCommitMessage, IReadOnlyCollection<IMetaObjectStub> applications, IReadOnlyCollection<JsonItemImpl> projectArchiveItems, IProgressCallback progress = null, ProjectSyncRetryInformation retryInformation = null);

        /// <summary>
        /// Checks out a project from the configured server.
        /// </summary>
        /// <param name="serverUrl">The zaldetor server url.</param>
        /// <param name="nProjectId">The id of ZALDETOR project.</param>
        /// <param name="commitId">The specified commit id of the project to checkout.</param>
        /// <param name="stProjectFolder">The target project folder to use.</param>
        /// <param name="stProjectName">The name of the project to use.</param>
        /// <param name="archiveInfo">Information describing how the project shall be extracted.</param>
        /// <param name="progress">Callback to report progress, may be null.</param>
        /// <param name="bPrimaryProject">If true, a new project will be opened and set as primary project.</param>
        /// <param name="updateFlags">Flags to control project upgrade.</param>
        /// <param name="projectAttrs">project attributes (<see cref="IProjectArchive.ProjectAttributeGuids" />) to be passed to archive open.</param>
        /// <returns>ZALDETORProjectHandle.</returns>
        int CheckoutProjectFromServer(Uri serverUrl, long nProjectId, long commitId, string stProjectFolder, string stProjectName, ZaldetorProjectArchiveExtractInfo archiveInfo, IProgressCallback progress = null, bool bPrimaryProject = true, VersionUpdateFlags updateFlags = VersionUpdateFlags.Medium, params Guid[] projectAttrs);

        /// <summary>
        /// Checks whether the given project is currently zaldetor connected.
        /// </summary>
        /// <param name="projectHandle">The handle to check.</param>
        /// <returns><see langword="true" />, if the project is zaldetor connected, <see langword="false" /> otherwise.</returns>
        bool IsProjectConnected(int projectHandle);
        
        /// <summary>
        /// Attempts to retrieve the zaldetor reference for a given project.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="zaldetorRef">Retrieves the project zaldetor reference if found.</param>
        /// <returns><code>True</code> if the reference could be retrieved, otherwise <code>false</code>.</returns>
        bool TryGetZaldetorRef(int projectHandle, out ZaldetorRef zaldetorRef);

        /// <summary>
        /// Returns the zaldetor reference of the project. Should only be called for connected projects.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>The zaldetor reference of the project. Can be null if the project is not connected.</returns>
        ZaldetorRef GetZaldetorRef(int projectHandle);

        /// <summary>
        /// Performs cleanup tasks so that the project gets disconnected properly.
        /// </summary>
        /// <param name="projectHandle">The project handle to disconnect.</param>
        void DisconnectProject(int projectHandle);

        /// <summary>
        /// Ensures the primary project was either saved or if this was not possible anyway closed properly.
        /// </summary>
        void EnsurePrimaryProjectIsSaved();

		/// <summary>
		/// Gets triggered when a non-printable attribute of the project has changed.
		/// </summary>
        event System.EventHandler<ZaldetorRefChangedEventArgs> ZaldetorRefChanged;

        /// <summary>
        /// Retrieves a read only list of applications part of the project.
        /// </summary>
        /// <param name="projectHandle">The project handle to detect the applications from. Should not be null.</param>
        /// <param name="callback">The callback used to process the application meta objects. The handle must not be null.</param>
        /// <returns><code>Null</code> or empty list if the project contains no applications. Otherwise a list of applications ordered by the structure precedence.</returns>
        IReadOnlyList<IMetaObjectStub> PreCheckApplications(int projectHandle, [Optional] IZaldetorBootAppCheckCallback callback);

    }
}
