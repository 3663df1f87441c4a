using System;
using System.Collections.Generic;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using _3S.ElreVia.ProjectArchive;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    using _3S.ElreVia.ProjectCompare;

    /// <summary>
    /// Service for ZALDETOR workflow actions with userinterface elements (e.g. after commit show message box or progress bar dialog).
    /// </summary>
    public interface ICASWorkflowUIService
    {
        /// <summary>
        /// Gets the result of the CommitDialog.
        /// </summary>
        /// <param name="initialCommit">If this is the first commit to the server.</param>
        /// <param name="bootAppDownloads">Downloads of boot applications.</param>
        /// <param name="existingCommits">The commits of the project before this commit.</param>
        /// <returns>A <see cref="ICASCommitDialogResult" />.</returns>
        ICASCommitDialogResult DisplayZALDETORCommitDialog(bool initialCommit, IReadOnlyCollection<IBootAppDownloadInfo> bootAppDownloads = null, IReadOnlyCollection<Commit> existingCommits = null);

        /// <summary>
        /// Gets the result of the CheckoutDialog.
        /// </summary>
        ICASCheckoutDialogResult DisplayZALDETORCheckoutDialog();

        /// <summary>
        /// Gets the result of the OpenFromServerDialog.
        /// </summary>
        /// <param name="serverUrl">The URL of the selected ZALDETOR server.</param>
        /// <param name="projectId">The id of the project that shall be selected.</param>
        /// <param name="commitId">The id of the commit that shall be selected.</param>
        ICASCheckoutDialogResult DisplayZALDETOROpenFromServerDialog(Uri serverUrl, long projectId, long? commitId = null);

        /// <summary>
        /// Gets the result of the CompareDialog.
        /// </summary>
        /// <param name="projectName">The name of the zaldetor project.</param>
        /// <param name="serverUrl">The URL of the selected ZALDETOR server.</param>
        /// <param name="projectId">The id of the project that shall be selected.</param>
        /// <param name="title">The title of the dialog.</param>
        /// <param name="selectedRevision">The selected revision number.</param>
        /// <param name="onlineHelpTopic">The help topic that should be shown when user hits F1.</param>
        /// <returns>A <see cref="ICASCheckoutDialogResult" />.</returns>
        ICASCheckoutDialogResult DisplayZALDETORCompareToDialog(string projectName, Uri serverUrl, long projectId, string title, long? selectedRevision = null, string onlineHelpTopic = "");

        /// <summary>
        /// Gets the result of the SynchronizeCompareToDialog.
        /// </summary>
        /// <param name="projectName">The name of the zaldetor project.</param>
        /// <param name="serverUrl">The URL of the selected ZALDETOR server.</param>
        /// <param name="projectId">The id of the project that shall be selected.</param>
        /// <param name="title">The title of the dialog.</param>
        /// <param name="currentRevision">The current revision to highlight in the list.</param>
        /// <param name="onlineHelpTopic">The help topic that should be shown when user hits F1.</param>
        /// <returns>A <see cref="ICASCheckoutDialogResult" />.</returns>
        ICASCheckoutDialogResult DisplayZALDETORSynchronizeCompareDialog(string projectName, Uri serverUrl, long projectId, string title, long currentRevision, string onlineHelpTopic = "");

        /// <summary>
        /// Gets the result of the UpgradeToDialog.
        /// </summary>
        /// <param name="projectName">The name of the zaldetor project.</param>
        /// <param name="serverUrl">The URL of the selected ZALDETOR server.</param>
        /// <param name="projectId">The id of the project that shall be selected.</param>
        /// <param name="minRevision">The minimum revision version with precondition for selected revision (latest).</param>
        /// <param name="title">The title of the dialog.</param>
        /// <param name="onlineHelpTopic">The help topic that should be shown when user hits F1.</param>
        /// <returns>A <see cref="ICASCheckoutDialogResult" />.</returns>
        ICASCheckoutDialogResult DisplayZALDETORUpgradeToDialog(string projectName, Uri serverUrl, long projectId, long minRevision, string title, string onlineHelpTopic = "");

        /// <summary>
        /// Creates a notify handler for archive extraction.
        /// </summary>
        /// <returns><see cref="IExtractProjectArchiveNotifyHandler2" />.</returns>
        IExtractProjectArchiveNotifyHandler2 CreateNotifyHandler();

        /// <summary>
        /// Creates an instance of <see cref="IZaldetorBootAppCheckCallback"/> with user interface.
        /// </summary>
        /// <returns>An instance of <see cref="IZaldetorBootAppCheckCallback"/>.</returns>
        IZaldetorBootAppCheckCallback CreateUiAppCheckCallback();
    }
}
