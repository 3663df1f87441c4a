/*
 * Dialogs and prompts for the workflow: commit, checkout, open-from-server, compare,
 * synchronize-compare and upgrade. It also covers external, server and proxy logins, and prompts
 * for dongle, encryption password and code meter problems. Other members select a server and
 * create the archive extraction notify handler and the UI application-check callback.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using _3S.ElreVia.Core;
// using _3S.ElreVia.FileCommands.Engine; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Core.Objects;
// using _3S.ElreVia.Core.Navigation; // host namespace that nothing here uses (the stand-in has no type in it)

using _3S.ElreVia.ProjectArchive;
using System.Threading;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	public interface IZaldetorWorkflowUIService
	{
		/// <summary>
		/// bootAppDownloads and existingCommits default to null for callers that have none.
		/// </summary>
		ICASCommitDialogResult DisplayZALDETORCommitDialog(bool initialCommit, IReadOnlyCollection<IBootAppDownloadInfo> bootAppDownloads = null, IReadOnlyCollection<Commit> existingCommits = null);
		IZaldetorCheckoutInfo DisplayZALDETORCheckoutDialog(ZaldetorCommandLineContinuationInfo continuationInfo);
		IZaldetorCheckoutInfo DisplayZALDETOROpenFromServerDialog(ZaldetorCommandLineContinuationInfo continuationInfo, Uri serverUrl, long projectId, long? commitId = null);
		IZaldetorCheckoutInfo DisplayZALDETORCompareToDialog(string projectName, Uri serverUrl, long projectId, string title, long? selectedRevision = null, string onlineHelpTopic = "");
		IZaldetorCheckoutInfo DisplayZALDETORSynchronizeCompareDialog(string projectName, Uri serverUrl, long projectId, string title, long currentRevision, string onlineHelpTopic = "");
		IZaldetorCheckoutInfo DisplayZALDETORUpgradeToDialog(ZaldetorCommandLineContinuationInfo continuationInfo, string projectName, Uri serverUrl, long projectId, long minRevision, string title, string onlineHelpTopic = "");
		IExtractProjectArchiveNotifyHandler2 CreateNotifyHandler();
		IZaldetorBootAppCheckCallback CreateUiAppCheckCallback();
		/// <summary>
		/// The token lets callers cancel while the external login dialog is waiting.
		/// </summary>
		DialogResult DisplayExternalLoginDialog(string loginUrl, CancellationToken token);
		DialogResult DisplayDongleRequiredException(string projectName, DongleRequiredException ex);
		PromptResult DisplayWrongEncryptionPasswordException(WrongEncryptionPasswordException ex);
		PromptResult DisplayAppEncryptionCodeMeterException(string applicationName, ApplicationException ex);
		/// <summary>
		/// stUserName defaults to null when no user name is known.
		/// </summary>
		LoginData ShowLogin(Uri serverUrl, string stUserName = null);
		LoginData ShowProxyLogin(Uri proxyUrl);
		string DisplayZaldetorSelector();
	}
}
