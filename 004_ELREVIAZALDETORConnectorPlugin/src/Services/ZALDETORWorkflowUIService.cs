/*
 * Shows the connector's dialogs and message prompts for commit, the checkout variants, login,
 * proxy login, server selection and encryption or dongle errors. Each dialog is centered on the
 * main frame form and disposed once ShowDialog returns. When the result is not OK, the method
 * returns null instead of reading values. The nested classes support these flows: one turns boot
 * application check outcomes into prompts, one tracks the archive category being extracted so
 * overwrite prompts can offer a per-category "apply to all", and one holds a snapshot of the
 * commit dialog's values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ProjectArchive;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	[TypeGuid("{07C6CE8F-93B9-4149-A75E-4781813EC02C}")]
	[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
	public class ZALDETORWorkflowUIService : IZaldetorWorkflowUIService
	{
		/// <summary>
		/// One GUID is shared by every checkout dialog variant built here.
		/// </summary>
		private Guid CHECKOUT_DIALOG_GUID = new Guid("{15774566-3735-4510-912C-670DC7B068EA}");

		private sealed class UiAppCheckCallback : IZaldetorBootAppCheckCallback
		{
			public void NoApplicationsFound(int projectHandle)
			{
				APEnvironment.MessageService.Error(
					Resources.ProjectDoesNotContainAnyApplicationsErrorMessage,
					"ZaldetorWorkflowServiceSyncProjectNoApplicationsError", projectHandle);
			}

			public void NoValidApplicationsFound(IReadOnlyCollection<IMetaObjectStub> filteredApplications)
			{
				string stMessage = string.Format(Resources.ZALDETORWorkflowServiceCannotSynchronizeAnyApplicationMessage, filteredApplications.Count);
				APEnvironment.MessageService.Error(stMessage, "FilterSuppressedBootApplicationsError", filteredApplications);
			}

			/// <summary>
			/// Returns true only when the user picks OK. The default answer is OK while
			/// applications remain and Cancel when none do, so with 2 to skip and 0 remaining the
			/// default is Cancel.
			/// </summary>
			public bool SomeInvalidApplicationsFound(IReadOnlyList<IMetaObjectStub> remaining, IReadOnlyCollection<IMetaObjectStub> toSkip)
			{
				string stMessage = string.Format(Resources.ZALDETORWorkflowServiceSkipApplicationsDuringSynchronizePromptMessage,
					toSkip.Count, remaining.Count);
				return ((APEnvironment.MessageService.Prompt(
					stMessage,
					PromptChoice.OKCancel,
					remaining.Count > 0 ? PromptResult.OK : PromptResult.Cancel,
					"FilterSuppressedBootApplicationsPrompt",
					toSkip, remaining) == PromptResult.OK));
			}
		}

		/// <summary>
		/// The two flags and the category field describe one current extraction target: each Set
		/// method selects exactly one of them, and Finish clears all three.
		/// </summary>
		private sealed class NotifyHandler : IExtractProjectArchiveNotifyHandler2
		{
			/// <summary>
			/// Each handler gets a fresh GUID in braces format as its key prefix, so stored "apply
			/// to all" answers are kept per handler instance.
			/// </summary>
			private readonly string _storedResultKeyBase = Guid.NewGuid().ToString("B");

			private bool _extractingProject;
			private bool _extractingAdditionalFiles;
			private IProjectArchiveCategory _extractingCategory;

			/// <summary>
			/// Checks the state in order: project, then additional files, then category, then
			/// nothing. Project extraction yields a null key, which means no "apply to all" option.
			/// A category key appends the category's runtime type name, so each category type gets
			/// its own stored answer.
			/// </summary>
			private void GetCurrent(out string storedResultKey, out string categoryDisplayName)
			{
				if (_extractingProject)
				{
					storedResultKey = null;
					categoryDisplayName = string.Empty;
				}
				else if (_extractingAdditionalFiles)
				{
					storedResultKey = _storedResultKeyBase + "Additional files";
					categoryDisplayName = Resources.AdditionalFiles;
				}
				else if (_extractingCategory != null)
				{
					storedResultKey = _storedResultKeyBase + _extractingCategory.GetType().FullName;
					categoryDisplayName = _extractingCategory.Name;
				}
				else
				{
					storedResultKey = _storedResultKeyBase;
					categoryDisplayName = string.Empty;
				}
			}


			public PromptOverwriteResult PromptOverwrite(string stItemOrFile, string stAdditionalText)
			{
				string storedResultKey, categoryDisplayName;
				GetCurrent(out storedResultKey, out categoryDisplayName);
				// When additional text is supplied, the stored answer for this key is reset so the
				// user is asked again. This happens only if the message service implements
				// IMessageService2.
				if (stAdditionalText != null
					&& APEnvironment.Engine.MessageService is IMessageService2 messageService2)
				{
					messageService2.ResetStoredResult(storedResultKey);
				}
				stAdditionalText = stAdditionalText ?? string.Empty;
				PromptResult promptResult;
				string stMessage = string.Format(Resources.PromptOverwrite, stItemOrFile, stAdditionalText);
				// With a key, the prompt shows an "apply to all" option naming the category.
				// Without a key, it is a plain Yes/No/Cancel prompt.
				if (storedResultKey != null)
				{
					string stOptionsText = string.Format(Resources.ApplyToAll2, categoryDisplayName);
					promptResult = APEnvironment.MessageService.Prompt(
						stMessage,
						PromptChoice.YesNoCancel,
						PromptResult.No,
						stOptionsText,
						storedResultKey,
						"PromptOverwrite",
						stItemOrFile);
				}
				else
				{
					promptResult = APEnvironment.MessageService.Prompt(
						stMessage,
						PromptChoice.YesNoCancel,
						PromptResult.No,
						"PromptOverwrite",
						stItemOrFile);
				}
				// Yes confirms the overwrite and Cancel cancels. No and any other result skip the
				// item.
				switch (promptResult)
				{
					case PromptResult.Yes:
						return PromptOverwriteResult.ConfirmOverwrite;
					case PromptResult.No:
					default:
						return PromptOverwriteResult.Ignore;
					case PromptResult.Cancel:
						return PromptOverwriteResult.Cancel;
				}
			}

			public PromptErrorResult PromptError(string stItemOrFile, string stReason)
			{
				// The default answer is Cancel.
				bool isOK = APEnvironment.MessageService.Prompt(
						string.Format(Resources.PromptError,
							stItemOrFile, stReason),
						PromptChoice.OKCancel,
						PromptResult.Cancel,
						"PromptError", new object[0]) == PromptResult.OK;

				// OK skips the failed item and continues. Any other answer aborts the extraction.
				return isOK ? PromptErrorResult.Ignore : PromptErrorResult.Abort;
			}

			/// <summary>
			/// Selecting a category clears the project and additional-files flags, so the
			/// category's key is used.
			/// </summary>
			public void SetCurrentCategory(IProjectArchiveCategory pac)
			{
				_extractingProject = false;
				_extractingAdditionalFiles = false;
				_extractingCategory = pac;
			}

			public void SetProjectAsCurrentCategory()
			{
				_extractingProject = true;
				_extractingAdditionalFiles = false;
				_extractingCategory = null;
			}

			public void SetAdditionalFilesAsCurrentCategory()
			{
				_extractingProject = false;
				_extractingAdditionalFiles = true;
				_extractingCategory = null;
			}

			/// <summary>
			/// After Finish, GetCurrent falls through to the bare prefix key with an empty category
			/// name.
			/// </summary>
			public void Finish()
			{
				_extractingProject = false;
				_extractingAdditionalFiles = false;
				_extractingCategory = null;
			}
		}

		/// <summary>
		/// Holds the commit dialog's values read once. Only the debug-session and Git flags can
		/// change after construction, and AdditionalFiles is always empty.
		/// </summary>
		private sealed class ZaldetorCommitDialogResult : ICASCommitDialogResult
		{
			public ZaldetorCommitDialogResult(Uri serverUrl, string stProjectName, string stCommitMsg, IReadOnlyCollection<JsonItemImpl> items, long? projectID = default(long?), IEnumerable<IBootAppDownloadInfo> selectedBootAppsToSynchronize = null, ELREVIA.ZALDETOR.AutomationServerCommon.Source.Commit selectedExistingCommit = null)
			{
				ServerUrl = serverUrl;
				ProjectName = stProjectName;
				CommitMessage = stCommitMsg;
				ProjectArchiveItems = items;
				ProjectID = projectID;
				SelectedExistingCommit = selectedExistingCommit;
				// Copies the selected boot apps into a list; null stays null.
				SelectedBootAppsToSynchronize = selectedBootAppsToSynchronize?.ToList();
			}

			#region Implementation of IZaldetorCommitDialogResult

			public Uri ServerUrl { get; }
			public string ProjectName { get; }
			public long? ProjectID { get; }
			public Commit SelectedExistingCommit { get; }
			public IReadOnlyCollection<IBootAppDownloadInfo> SelectedBootAppsToSynchronize { get; }
			public bool EndDebugSessions { get; set; }
			public string CommitMessage { get; }
			public IReadOnlyCollection<JsonItemImpl> ProjectArchiveItems { get; }
			public IReadOnlyCollection<string> AdditionalFiles => Array.Empty<string>();
			public bool HasGitWorkingTree { get; set; }
			public bool HasUncommittedChanges { get; set; }
			#endregion
		}


		#region Implementation of IZaldetorWorkflowUIService

		/// <summary>
		/// Displays the Dialog for committing the project.
		/// </summary>
		/// <param name="initialCommit">Whether it is the first commit to the Automation Server</param>
		/// <param name="bootAppDownloads">Possible boot applications infos</param>
		/// <param name="existingCommits">
		///     Returns a set of existing commits which can be used to differentiate
		///     commit from download operations. If existingCommits is null then no selection for existing commits will be made.
		/// </param>
		/// <returns>Result of the commit dialog or null</returns>
		public ICASCommitDialogResult DisplayZALDETORCommitDialog(bool initialCommit, IReadOnlyCollection<IBootAppDownloadInfo> bootAppDownloads = null, IReadOnlyCollection<ELREVIA.ZALDETOR.AutomationServerCommon.Source.Commit> existingCommits = null)
		{
			// The dialog is disposed when the using block ends, which is after the result object
			// has read its properties.
			using (var commitDialog = new ZaldetorCommitDialog())
			{
				commitDialog.IsInitialCommit = initialCommit;
				commitDialog.BootAppsToSynchronize = bootAppDownloads;
				commitDialog.ExistingCommits = existingCommits;
				commitDialog.StartPosition = FormStartPosition.CenterParent;

				// A result is built only on OK. The three flags are set in the initializer because
				// the constructor does not take them.
				return commitDialog.ShowDialog(APEnvironment.FrameFormProxy.FrameForm) != DialogResult.OK ?
					null :
					new ZaldetorCommitDialogResult(
						commitDialog.ServerUrl,
						commitDialog.ProjectName,
						commitDialog.CommitMessage,
						commitDialog.SelectedArchiveItems,
						commitDialog.ProjectID,
						commitDialog.SelectedBootAppsToSynchronize,
						commitDialog.SelectedExistingCommit)
					{
						EndDebugSessions = commitDialog.EndDebugSessions,
						HasGitWorkingTree = commitDialog.HasGitWorkingTree,
						HasUncommittedChanges = commitDialog.HasUncommittedChanges
					};
			}
		}

		/// <summary>
		///     Displays the Dialog for checkout of a ZALDETOR-Project
		/// </summary>
		public IZaldetorCheckoutInfo DisplayZALDETORCheckoutDialog(ZaldetorCommandLineContinuationInfo continuationInfo)
		{
			// Checkout needs continuation info. The compare and synchronize variants pass null
			// instead.
			if (continuationInfo == null)
			{
				throw new ArgumentNullException(nameof(continuationInfo));
			}

			using (var checkoutDialog = new ZaldetorCheckoutDialog(CHECKOUT_DIALOG_GUID, continuationInfo))
			{
				checkoutDialog.StartPosition = FormStartPosition.CenterParent;

				return checkoutDialog.ShowDialog(APEnvironment.FrameFormProxy.FrameForm) == DialogResult.OK ?
					checkoutDialog.GetCheckoutInfo() :
					null;
			}
		}

		public IZaldetorCheckoutInfo DisplayZALDETOROpenFromServerDialog(ZaldetorCommandLineContinuationInfo continuationInfo, Uri serverUrl, long projectId, long? commitId = null)
		{
			using (var checkoutDialog = new ZaldetorCheckoutDialog(CHECKOUT_DIALOG_GUID, continuationInfo))
			{
				// Locks the dialog to the given server, project and optional commit. This variant
				// passes CommitId alone as the second flag set, where the compare variants pass
				// ServerUrl and ProjectId.
				checkoutDialog.LimitTo(serverUrl, projectId, commitId, FixLevel.ServerUrl | FixLevel.ProjectId | FixLevel.CommitId, FixLevel.CommitId);
				checkoutDialog.StartPosition = FormStartPosition.CenterParent;

				return checkoutDialog.ShowDialog(APEnvironment.FrameFormProxy.FrameForm) == DialogResult.OK ? checkoutDialog.GetCheckoutInfo() : null;
			}
		}

		/// <summary>
		///     Displays the Dialog for checkout of a ZALDETOR-Project to compare it to a local one
		/// </summary>
		/// <param name="projectName">Name of the local project</param>
		/// <param name="serverUrl">URL of the Automation Server</param>
		/// <param name="projectId">Id of the project on the Automation Server</param>
		/// <param name="title">Title for the checkout dialog</param>
		public IZaldetorCheckoutInfo DisplayZALDETORCompareToDialog(string projectName, Uri serverUrl, long projectId, string title, long? selectedRevision = null, string onlineHelpUrl = "")
		{
			using (var checkoutDialog = new ZaldetorCheckoutDialog(CHECKOUT_DIALOG_GUID, null))
			{
				checkoutDialog.Text = title;
				// projectName is expected to be a path: "D:\Work\Line.project" sets the location
				// to "D:\Work" and the name to "Line".
				checkoutDialog.ProjectLocation = Path.GetDirectoryName(projectName);
				checkoutDialog.ProjectName = Path.GetFileNameWithoutExtension(projectName);
				// A null selectedRevision leaves the choice of revision open.
				checkoutDialog.LimitTo(serverUrl, projectId, selectedRevision, FixLevel.ServerUrl | FixLevel.ProjectId | FixLevel.LocalPath | FixLevel.ArchiveCategories, FixLevel.ServerUrl | FixLevel.ProjectId);
				checkoutDialog.OnlineHelpUrlOverride = onlineHelpUrl;
				checkoutDialog.StartPosition = FormStartPosition.CenterParent;

				return checkoutDialog.ShowDialog(APEnvironment.FrameFormProxy.FrameForm) == DialogResult.OK ?
					checkoutDialog.GetCheckoutInfo() :
					null;
			}
		}

		/// <summary>
		///     Displays the Dialog for synchronizing a local project with one of the ZALDETOR Project
		/// </summary>
		/// <param name="projectName">Name of the local project</param>
		/// <param name="serverUrl">URL of the Automation Server</param>
		/// <param name="projectId">Project ID on the Automation Server</param>
		/// <param name="title">Title for the compare dialog</param>
		/// <param name="currentRevision">Currently loaded revision that the user can select</param>
		public IZaldetorCheckoutInfo DisplayZALDETORSynchronizeCompareDialog(string projectName, Uri serverUrl, long projectId, string title, long currentRevision, string onlineHelpUrl = "")
		{
			using (var checkoutDialog = new ZaldetorCheckoutDialog(CHECKOUT_DIALOG_GUID, null))
			{
				checkoutDialog.Text = title;
				checkoutDialog.ProjectLocation = Path.GetDirectoryName(projectName);
				checkoutDialog.ProjectName = Path.GetFileNameWithoutExtension(projectName);
				// Only the currently loaded revision and newer ones are offered; for example with
				// revision 12 loaded the list starts at 12.
				checkoutDialog.LimitTo(serverUrl, projectId, null, FixLevel.ServerUrl | FixLevel.ProjectId | FixLevel.LocalPath | FixLevel.ArchiveCategories, FixLevel.None, c => c.ID >= currentRevision);

				checkoutDialog.OnlineHelpUrlOverride = onlineHelpUrl;
				checkoutDialog.StartPosition = FormStartPosition.CenterParent;

				return checkoutDialog.ShowDialog(APEnvironment.FrameFormProxy.FrameForm) == DialogResult.OK ?
					checkoutDialog.GetCheckoutInfo() :
					null;
			}
		}

		public IZaldetorCheckoutInfo DisplayZALDETORUpgradeToDialog(ZaldetorCommandLineContinuationInfo continuationInfo, string projectName, Uri serverUrl, long projectId, long minRevision, string title, string onlineHelpTopic = "")
		{
			using (var checkoutDialog = new ZaldetorCheckoutDialog(CHECKOUT_DIALOG_GUID, continuationInfo))
			{
				checkoutDialog.Text = title;
				checkoutDialog.ProjectLocation = Path.GetDirectoryName(projectName);
				checkoutDialog.ProjectName = Path.GetFileNameWithoutExtension(projectName);
				// The filter is strictly greater, so with minRevision 12 the list starts at 13,
				// while the synchronize variant keeps the current revision.
				checkoutDialog.LimitTo(serverUrl, projectId, null, FixLevel.ServerUrl | FixLevel.ProjectId | FixLevel.LocalPath, FixLevel.None, c => c.ID > minRevision);

				checkoutDialog.OnlineHelpUrlOverride = onlineHelpTopic;
				checkoutDialog.StartPosition = FormStartPosition.CenterParent;

				return checkoutDialog.ShowDialog(APEnvironment.FrameFormProxy.FrameForm) == DialogResult.OK ?
					checkoutDialog.GetCheckoutInfo() :
					null;
			}
		}

		/// <summary>
		///     Creates a new <see cref="IExtractProjectArchiveNotifyHandler2" /> (new API) that can be used for extracting project archives.
		/// </summary>
		/// <returns>A new <see cref="IExtractProjectArchiveNotifyHandler2" />.</returns>
		public IExtractProjectArchiveNotifyHandler2 CreateNotifyHandler()
		{
			// Prefers the handler from the environment and falls back to the local NotifyHandler
			// only when that returns null.
			return APEnvironment.TryCreateExtractProjectArchiveNotifyHandler() ?? new NotifyHandler();
		}

		public IZaldetorBootAppCheckCallback CreateUiAppCheckCallback()
		{
			return new UiAppCheckCallback();
		}

		public DialogResult DisplayExternalLoginDialog(string loginUrl, CancellationToken token)
		{
			// The using declaration disposes the dialog when the method returns, after ShowDialog
			// has produced its result.
			using var loginDialog = new ExternalLoginDialog(loginUrl, token);
			loginDialog.StartPosition = FormStartPosition.CenterParent;
			return loginDialog.ShowDialog(APEnvironment.FrameFormProxy.FrameForm);
		}

		public DialogResult DisplayDongleRequiredException(string projectName, DongleRequiredException ex)
		{
			using (var dialog = new DongleRequiredDialog())
			{
				dialog.StartPosition = FormStartPosition.CenterParent;
				dialog.Initialize(projectName, ex.DongleEncryption);
				return dialog.ShowDialog(APEnvironment.FrameFormProxy.FrameForm);
			}
		}

		public PromptResult DisplayWrongEncryptionPasswordException(WrongEncryptionPasswordException ex)
		{
			// Offers Retry or Cancel with Retry as the default, and passes the exception along
			// with the prompt.
			return APEnvironment.MessageService.Prompt(ex.Message, PromptChoice.RetryCancel, PromptResult.Retry,
				"ZaldetorWorkflow_WrongEncryptionPasswordException", ex);
		}

		public PromptResult DisplayAppEncryptionCodeMeterException(string applicationName, ApplicationException ex)
		{
			// The message is the resource text, a newline, then the exception's own message.
			return APEnvironment.MessageService.Prompt(Resources.ZALDETORWorkflowUIService_DisplayAppEncryptionCodeMeterExceptionMessage + Environment.NewLine + ex.Message, PromptChoice.RetryCancel, PromptResult.Retry,
				"ZaldetorWorkflow_AppEncryptionCodeMeterException", ex);
		}

		public LoginData ShowLogin(Uri serverUrl, string stUserName = null)
		{
			LoginData result = null;
			// The dialog is created and shown through InvokeInPrimaryThread. The closure writes
			// into result, which is read after the call and stays null unless the user confirms.
			APEnvironment.Engine.InvokeInPrimaryThread(new Action(() =>
			{
				using (var loginDialog = new ZaldetorLoginDialog())
				{
					loginDialog.ServerUrl = serverUrl;
					loginDialog.Username = stUserName;
					loginDialog.StartPosition = FormStartPosition.CenterParent;

					if (loginDialog.ShowDialog(APEnvironment.FrameFormProxy.FrameForm) == DialogResult.OK)
					{
						result = new LoginData
						{
							Username = loginDialog.Username,
							Password = loginDialog.Password,
							SaveAuthentication = loginDialog.SaveAuthentication
						};
						return;
					}
					result = null;
				}
			}), null, false);
			return result;
		}

		public LoginData ShowProxyLogin(Uri proxyUrl)
		{
			// Unlike ShowLogin, this dialog is shown on the calling thread.
			using (var loginDialog = new ZaldetorProxyLoginDialog { ProxyUrl = proxyUrl })
			{
				loginDialog.StartPosition = FormStartPosition.CenterParent;

				if (loginDialog.ShowDialog(APEnvironment.FrameFormProxy.FrameForm) != DialogResult.OK)
					return null;

				return new LoginData
				{
					Username = loginDialog.ProxyUsername,
					Password = loginDialog.ProxyPassword,
					SaveAuthentication = loginDialog.SaveProxyAuthentication
				};
			}
		}

		public string DisplayZaldetorSelector()
		{
			using (var selectDialog = new ZaldetorSelectServer())
			{
				selectDialog.StartPosition = FormStartPosition.CenterParent;
				// Returns the chosen URL only on OK, and null otherwise.
				return selectDialog.ShowDialog(APEnvironment.FrameFormProxy.FrameForm) != DialogResult.OK ?
						null :
						selectDialog.SelectedUrl;
			}
		}

		#endregion
	}
}
