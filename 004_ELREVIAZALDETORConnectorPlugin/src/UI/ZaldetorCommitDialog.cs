/*
 * Shows a modal dialog that collects the server URL, project name, commit message and archive
 * items for a commit, or lets the user reuse an earlier commit. OnLoad fills the fields from
 * recent URLs, the stored reference of the primary project and the project archive, then runs the
 * checks that depend on those values. The user's edits feed ValidateInputs, which sets the error
 * icons and enables OK. The caller sets IsInitialCommit, BootAppsToSynchronize and ExistingCommits
 * before showing the dialog, and reads the public properties after it returns OK. A Git check for
 * uncommitted changes runs in the background and updates the panel when it finishes.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Git.GitIntegration;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation;

namespace ELREVIA.ZALDETOR.Connector.Plugin.UI
{
	[ExcludeFromCodeCoverage]
	public partial class ZaldetorCommitDialog : Form, IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// Server URL used for the last project query; UpdateProjectsCbx reloads the project list
		/// only when ServerUrl differs from it, and a null value forces a reload.
		/// </summary>
		Uri _lastUrl;
		/// <summary>
		/// Placeholder with an empty name that stands for "new project" in the project combobox;
		/// code compares against it by reference, so this exact instance must be the one added to
		/// the list.
		/// </summary>
		readonly ProjectModelBinding _emptyProjectItem = new ProjectModelBinding() { Name = string.Empty };
		/// <summary>
		/// Selection the project combobox goes back to when the user declines to pick a project
		/// that already has commits.
		/// </summary>
		ProjectModelBinding _lastSelectedProject;
		bool _promptProjectWithCommits = true; //when this dialog is shown we need to prompt

		private const string OnlineHelpUrlFallback = "elrevia_automation_server.chm::/_casc_cmd_connect_to_server.htm";

		internal string OnlineHelpUrlOverride { get; set; }

		/// <summary>
		/// The error icon paddings are only set at run time, so the designer view stays unchanged.
		/// </summary>
		public ZaldetorCommitDialog()
		{
			InitializeComponent();

			if (!DesignMode)
			{
				// Negative padding shifts each error icon left so it overlaps the control's right
				// edge instead of sitting beside it.
				_errorProvider.SetIconPadding(_cbServerUrl, -30);
				_errorProvider.SetIconPadding(_tbProjectName, -20);
				_errorProvider.SetIconPadding(_tbCommitMessage, -30);
				_errorProvider.SetIconPadding(_cbExistingProject, -30);
			}

			_lastSelectedProject = _emptyProjectItem;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (DesignMode)
				return;

			// Hooked for the life of the form; ApplicationOnIdle unhooks itself once the form is
			// disposed.
			System.Windows.Forms.Application.Idle += ApplicationOnIdle;
			try
			{
				// Don't allow changes while we're loading server infos.
				Enabled = false;
				UseWaitCursor = true;
				SuspendLayout();

				var recentServerUrls = APEnvironment.OptionsHelper.GetRecentServerUrls();

				_cbServerUrl.Items.Clear();
				foreach (var url in recentServerUrls)
				{
					_cbServerUrl.Items.Add(url);
				}

				// The stored reference is read only for a follow-up commit, so its URL and project
				// name replace the most recent URL; for an initial commit the most recent URL
				// stays.
				var primaryProject = APEnvironment.Engine.Projects.PrimaryProject;

				_cbServerUrl.Text = recentServerUrls.FirstOrDefault() ?? string.Empty;
				if (!IsInitialCommit && APEnvironment.ZaldetorWorkflowService.TryGetZaldetorRef(primaryProject.Handle, out var zaldetorRef))
				{
					_cbServerUrl.Text = zaldetorRef.ServerUrl.AbsoluteUri;
					_tbProjectName.Text = zaldetorRef.ProjectName;
				}

				_archiveListView.AvailableArchiveItems = ProjectArchiveCategoryHelper.GetItemsForProject(primaryProject);
				_archiveListView.Fill();

				// If no name came from the stored reference, the project file name without its
				// extension is used, e.g. a path ending in "Plant.project" gives "Plant".
				if (string.IsNullOrWhiteSpace(_tbProjectName.Text))
				{
					_tbProjectName.Text = Path.GetFileNameWithoutExtension(primaryProject.Path);
				}

				// Projects are loaded before validation because ValidateInputs checks the name
				// against the loaded project list.
				UpdateProjectsCbx();
				ValidateInputs();

				SetServerProjectInfos();
				SetExistingCommits();
				CheckForUncommittedGitChanges();

				if (IsDebugCommitDialog)
				{
					OnlineHelpUrlOverride = "elrevia_automation_server.chm::/_zaldetor_dlg_commit_to_server_debug.htm";
				}
			}
			finally
			{
				Enabled = true;
				ResumeLayout();
				UseWaitCursor = false;
			}
		}

		/// <summary>
		/// Clears any text selection inside the server URL combobox while it is disabled, on each
		/// idle pass of the message loop.
		/// </summary>
		private void ApplicationOnIdle(object sender, EventArgs e)
		{
			if (IsDisposed)
			{
				System.Windows.Forms.Application.Idle -= ApplicationOnIdle;
				return;
			}

			if (!_cbServerUrl.Enabled && _cbServerUrl.SelectionLength > 0)
			{
				_cbServerUrl.SelectionLength = 0;
			}
		}

		/// <summary>
		/// True only when the caller passed at least one boot app, which switches on the boot app
		/// sync controls and the debug help topic.
		/// </summary>
		bool IsDebugCommitDialog => BootAppsToSynchronize != null && BootAppsToSynchronize.Count > 0;

		/// <summary>
		/// Without boot apps, the sync group and the cancel-and-disable button are hidden;
		/// otherwise each boot app is listed and checked by default.
		/// </summary>
		void SetServerProjectInfos()
		{
			if (!IsDebugCommitDialog)
			{
				_bootAppSyncGroupBox.Visible = false;
				_cancelAndDisableAppSyncButton.Visible = false;
				return;
			}

			try
			{

				foreach (var appDownloadInfo in BootAppsToSynchronize)
				{
					var item = _syncBootAppCheckList.Items.Add(new SyncBootApListItem(appDownloadInfo));
					_syncBootAppCheckList.SetItemChecked(item, true);
				}
			}
			catch (Exception ex) when (ex is ZALDETORUserCanceledException || ex is CancelledByUserException || ex is TaskCanceledException)
			{
				ZALDETORMessage.CreateAndAddMessage(ex.Message, APEnvironment.Engine.Projects.PrimaryProject.Handle, null, ZALDETORMessage.ColorFor.NormalText, Severity.Information);
				DialogResult = DialogResult.Cancel;
				return;
			}
			catch (Exception ex)
			{
				APEnvironment.EdgeGatewayServiceUI.HandleException(ex);
				DialogResult = DialogResult.Cancel;
				return;
			}
		}

		/// <summary>
		/// With no earlier commits, the commit selector and the details tab are removed so only the
		/// new-commit layout remains.
		/// </summary>
		void SetExistingCommits()
		{
			if (ExistingCommits==null || ExistingCommits.Count == 0)
			{
				_existingCommitsComboBox.Visible = _existingCommitsLabel.Visible = false;
				if(_bodyTabControl.TabPages.Contains(_existingCommitDetailsTabPage))
				{
					_bodyTabControl.TabPages.Remove(_existingCommitDetailsTabPage);
				}

				return;
			}

			// Index 0 holds the create-new entry, and commits follow newest first because ticks
			// are negated; for timestamps 10:00 and 12:00 the list is create-new, 12:00, 10:00,
			// and index 1 selects 12:00.
			_existingCommitsComboBox.Items.Add(Resources.ZaldetorCommitDialogCreateNewCommitComboBoxText);
			foreach (var commit in ExistingCommits.OrderBy(e => -e.Timestamp.Ticks))
			{
				_existingCommitsComboBox.Items.Add(new ExistingCommitListItem(commit));
			}

			_existingCommitsComboBox.SelectedIndex = 1;
		}

		/// <summary>
		/// Derived from whether the project name field is writeable, not stored separately. Set it
		/// before the form loads, because OnLoad reads it to decide whether to use the stored
		/// server reference and whether to query server projects.
		/// </summary>
		public bool IsInitialCommit
		{
			get { return !_tbProjectName.ReadOnly; }
			set
			{
				_cbServerUrl.Enabled = value;
				// Name field is writeable only with combobox enabled.
				_tbProjectName.ReadOnly = !value;
				_lblExistingProject.Visible = value;
				_tlpProjects.Visible = value;
			}
		}

		public string ProjectName { get { return _tbProjectName.Text; } }
		public string CommitMessage { get { return _tbCommitMessage.Text; } }
		/// <summary>
		/// Null when the text does not parse as a server URL; otherwise the parsed base URL is
		/// returned rather than the raw text.
		/// </summary>
		public Uri ServerUrl
		{
			get
			{
				string baseUrl;
				return _cbServerUrl.Text.TryParseZaldetorUrl(out baseUrl) ? new Uri(baseUrl) : null;
			}
		}

		/// <summary>
		/// Non-null only when the combobox is enabled and a real server project, not the empty
		/// placeholder, is selected.
		/// </summary>
		public long? ProjectID
		{
			get
			{
				if (_cbExistingProject.Enabled)
				{
					var item = _cbExistingProject.SelectedItem as ProjectModelBinding;
					if (item != null && item != _emptyProjectItem)
						return item.ID;
				}

				return null;
			}
		}

		/// <summary>
		/// Includes the empty placeholder, whose empty name never matches a name that passed the
		/// required check.
		/// </summary>
		public IEnumerable<ProjectModelBinding> Projects =>
			_cbExistingProject.Items.Cast<ProjectModelBinding>();

		public IReadOnlyCollection<JsonItemImpl> SelectedArchiveItems => _archiveListView.SelectedArchiveItems;

		public IReadOnlyCollection<IBootAppDownloadInfo> BootAppsToSynchronize { get; set; }

		/// <summary>
		/// Only the boot apps whose entries are still checked are returned.
		/// </summary>
		public IEnumerable<IBootAppDownloadInfo> SelectedBootAppsToSynchronize =>
			_syncBootAppCheckList.CheckedItems.Cast<SyncBootApListItem>()
				.Select(i => i.AppDownloadInfo);

		public bool EndDebugSessions => _endDebugSessionCheckBox.Checked;

		public IReadOnlyCollection<Commit> ExistingCommits { get; set; }

		public Commit SelectedExistingCommit
		{
			get
			{
				return (_existingCommitsComboBox.SelectedItem as ExistingCommitListItem)?.ExistingCommit;
			}
		}

		public bool HasGitWorkingTree { get; private set; }

		public bool HasUncommittedChanges { get; private set; }

		/// <summary>
		/// Editors are saved and the Git status is checked on a thread pool task; the result is
		/// handled on the UI thread through the current synchronization context.
		/// </summary>
		private void CheckForUncommittedGitChanges()
		{
			_uncommittedGitChangesPanel.Visible = false;
			var primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProject != null &&
				APEnvironment.GitIntegrationOrNull is IGitIntegration gitIntegration &&
				gitIntegration.HasGitWorkingTree(primaryProject.Handle))
			{
				// Save all editors to avoid situation, where loaded file contents differ from the contents
				// cached in the editors.
				HasGitWorkingTree = true;
				APEnvironment.Engine.EditorManager.SaveAllEditors(true);
				var gitCheckTask = Task.Run(() => gitIntegration.HasUncommittedChanges(primaryProject.Handle));
				_gitCheckInProgressLabel.Visible = true;
				gitCheckTask.ContinueWith(HandleGitTaskResult, TaskScheduler.FromCurrentSynchronizationContext());
			}
			else
			{
				HasGitWorkingTree = false;
				HasUncommittedChanges = false;
				_gitCheckInProgressLabel.Visible = false;
			}
		}

		/// <summary>
		/// The form may already be closed when the task finishes, so nothing is touched then;
		/// task.Result rethrows a failure of the check, which is reported and leaves
		/// HasUncommittedChanges unchanged.
		/// </summary>
		private void HandleGitTaskResult(Task<bool> task)
		{
			if (IsDisposed)
				return;

			try
			{
				Trace.Assert(!InvokeRequired);
				HasUncommittedChanges = task.Result;
			}
			catch (Exception ex)
			{
				APEnvironment.EdgeGatewayServiceUI.HandleException(ex, "Problems checking the GIT status: ", "CommitDialogGitCheck", ex);
			}
			finally
			{
				// Runs on success and failure alike, so the progress label always disappears and
				// the warning panel follows the last known result.
				_gitCheckInProgressLabel.Visible = false;
				_uncommittedGitChangesPanel.Visible = HasUncommittedChanges;
			}
		}

		/// <summary>
		/// The OK button has no DialogResult of its own, so it is set here; None keeps the dialog
		/// open after a failed check, and only a URL that passed is stored as recent.
		/// </summary>
		void _bOk_Click(object sender, EventArgs e)
		{
			var success = ValidateInputs();

			DialogResult = (success ? DialogResult.OK : DialogResult.None);
			if (success)
			{
				APEnvironment.OptionsHelper.AddRecentServerUrl(ServerUrl);
			}
		}

		/// <summary>
		/// Every check runs even after one fails, so all invalid fields show their errors at once;
		/// an empty string clears an error, and the OK button's state follows the result.
		/// </summary>
		private bool ValidateInputs()
		{

			var success = true;
			if (string.IsNullOrWhiteSpace(ProjectName))
			{
				_errorProvider.SetError(_tbProjectName, Resources.ZaldetorCommitDialog_ValidateInputs_Required);
				success = false;
			}
			else if (_tbProjectName.Enabled && Projects.Any((project) => project.Name == ProjectName))
			{
				_errorProvider.SetError(_tbProjectName, Resources.ProjectAlreadyExists);
				success = false;
			}
			else
			{
				_errorProvider.SetError(_tbProjectName, "");
			}

			// A commit message is not needed when an existing commit is reused; the gray hint
			// shows only while the message box lacks focus.
			if (string.IsNullOrWhiteSpace(CommitMessage) && SelectedExistingCommit == null)
			{
				_errorProvider.SetError(_tbCommitMessage, Resources.ZaldetorCommitDialog_ValidateInputs_Required);
				success = false;

				_pleaseEnterCommitMessageLabel.Visible = !_tbCommitMessage.Focused;
			}
			else
			{
				_errorProvider.SetError(_tbCommitMessage, "");
				_pleaseEnterCommitMessageLabel.Visible = false;
			}

			if (string.IsNullOrWhiteSpace(_cbServerUrl.Text))
			{
				_errorProvider.SetError(_cbServerUrl, Resources.ZaldetorCommitDialog_ValidateInputs_Required);
				success = false;
			}
			else if (_cbServerUrl.Text.TryParseZaldetorUrl(out var _))
			{
				_errorProvider.SetError(_cbServerUrl, "");
			}
			else
			{
				_errorProvider.SetError(_cbServerUrl, Resources.ZaldetorCommitDialog_ValidateInputs_Invalid_URL_format);
				success = false;
			}

			_bOk.Enabled = success;

			return success;
		}

		private void _cbServerUrl_Leave(object sender, EventArgs e)
		{
			UpdateProjectsCbx();
			ValidateInputs();
		}

		private void _tbProjectName_TextChanged(object sender, EventArgs e)
		{
			ValidateInputs();
		}

		private void _tbCommitMessage_TextChanged(object sender, EventArgs e)
		{
			ValidateInputs();
		}

		private void _tbCommitMessage_Enter(object sender, EventArgs e)
		{
			ValidateInputs();
		}

		private void _tbCommitMessage_Leave(object sender, EventArgs e)
		{
			ValidateInputs();
		}

		/// <summary>
		/// Clearing the cached URL makes UpdateProjectsCbx query the server again even when the URL
		/// is unchanged.
		/// </summary>
		private void btnRefreshProjects_Click(object sender, EventArgs e)
		{
			_lastUrl = null;
			UpdateProjectsCbx();
			ValidateInputs();
		}

		/// <summary>
		/// Picking a server project locks the name box to that project's name; going back to the
		/// placeholder unlocks it and clears a name that matches a server project.
		/// </summary>
		private void _cbExistingProject_SelectedValueChanged(object sender, EventArgs e)
		{
			var newSelectedProject = _cbExistingProject.SelectedItem as ProjectModelBinding;
			//check if the selected project changed back to the initial project
			var projectChangedBackToInitialProject = newSelectedProject == _lastSelectedProject;

			if (newSelectedProject == null || newSelectedProject == _emptyProjectItem)
			{
				_tbProjectName.Enabled = true;

				if (Projects.Any((project) => project.Name == ProjectName))
				{
					_tbProjectName.Text = string.Empty;
				}
			}
			else
			{
				// Declining the prompt restores the previous selection; this re-enters the
				// handler, which then finds the previous project again and skips the prompt.
				if (newSelectedProject.Commits.Count > 0 &&
					_promptProjectWithCommits &&
					!projectChangedBackToInitialProject &&
					APEnvironment.MessageService.Prompt(string.Format(Resources.AlreadyCommitsOnProject, newSelectedProject.Name), PromptChoice.YesNo, PromptResult.No, "ZaldetorCommitDialog_ProjectHasCommits") == PromptResult.No)
				{
					// We don't want to prompt again recursively
					_promptProjectWithCommits = false;

					//change back to the last selected project
					_cbExistingProject.SelectedItem = _lastSelectedProject;
					return;
				}

				_tbProjectName.Enabled = false;
				_tbProjectName.Text = newSelectedProject.Name;

			}
			// Reached only when the selection is accepted, so the prompt is enabled again for the
			// next change.
			_lastSelectedProject = newSelectedProject;
			_promptProjectWithCommits = true;
			ValidateInputs();
		}

		/// <summary>
		/// Runs only for an initial commit; an unparsable URL leaves only the disabled placeholder,
		/// and a new URL triggers a server query for all projects with their commits.
		/// </summary>
		private void UpdateProjectsCbx()
		{
			try
			{
				if (!IsInitialCommit)
					return;

				if (ServerUrl == null)
				{
					_cbExistingProject.Items.Clear();
					_cbExistingProject.Items.Add(_emptyProjectItem);
					_cbExistingProject.SelectedItem = _emptyProjectItem;
					_cbExistingProject.Enabled = false;
					return;
				}

				if (_lastUrl == null || !ServerUrl.Equals(_lastUrl))
				{
					_lastUrl = ServerUrl;

					try
					{
						// Очистим всё перед запросом, чтобы то, что не загрузится было видно пользователю.
						_cbExistingProject.Items.Clear();
						_cbExistingProject.Items.Add(_emptyProjectItem);

						// The call runs on a thread pool task and its result is awaited through
						// AwaitMessageLoop.
						var projectBingings = Task.Run(() => APEnvironment.ZaldetorRestApiService.GetAllProjectsAsync(_lastUrl, withCommits: true)).AwaitMessageLoop();
						if (projectBingings != null)
						{
							_cbExistingProject.Items.AddRange(projectBingings.ToArray());
						}
					}
					catch (Exception ex)
					{
						// User cancellation, direct or wrapped as the inner exception, ends
						// without an error message; the list then keeps only the placeholder.
						if (!(ex is ZALDETORUserCanceledException) && !(ex.InnerException is ZALDETORUserCanceledException))
						{
							APEnvironment.MessageService.Error(ExceptionHelper.FormatException(ex), "ZaldetorCommitDialog_ErrorWhileLoadingProjects", new object[0], ex);
						}
					}

					_cbExistingProject.SelectedItem = _emptyProjectItem;
					// A count of one means only the placeholder is present, so there is nothing to
					// choose.
					if (_cbExistingProject.Items.Count <= 1)
					{
						_cbExistingProject.Enabled = false;
					}
					else
					{
						_cbExistingProject.Enabled = true;
					}
				}
			}
			catch (Exception ex)
			{
				APEnvironment.EdgeGatewayServiceUI.HandleException(ex);
			}
		}

		/// <summary>
		/// Turns off the boot app assignment option in the stored settings and then cancels the
		/// dialog.
		/// </summary>
		private void _cancelAndDisableAppSyncButton_Click(object sender, EventArgs e)
		{
			APEnvironment.OptionsHelper.AssignServerBootAppsOnDownload = false;
			DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Choosing an earlier commit swaps the message and archive tabs for the read-only details
		/// tab; choosing create-new swaps them back, and validation then runs because the message
		/// requirement depends on this choice.
		/// </summary>
		private void _existingCommitsComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				_bodyTabControl.SuspendLayout();
				if (_existingCommitsComboBox.SelectedItem is ExistingCommitListItem existingCommitListItem)
				{
					if (_bodyTabControl.TabPages.Contains(_commitMessageTabPage))
					{
						_bodyTabControl.TabPages.Remove(_commitMessageTabPage);
					}
					if (_bodyTabControl.TabPages.Contains(_archiveTabPage))
					{
						_bodyTabControl.TabPages.Remove(_archiveTabPage);
					}
					if (!_bodyTabControl.TabPages.Contains(_existingCommitDetailsTabPage))
					{
						_bodyTabControl.TabPages.Add(_existingCommitDetailsTabPage);
					}
					_existingCommitDetailsTextBox.Text = existingCommitListItem.FormattedDetails;
				}
				else
				{
					if (!_bodyTabControl.TabPages.Contains(_commitMessageTabPage))
					{
						_bodyTabControl.TabPages.Add(_commitMessageTabPage);
					}
					if (!_bodyTabControl.TabPages.Contains(_archiveTabPage))
					{
						_bodyTabControl.TabPages.Add(_archiveTabPage);
					}
					if (_bodyTabControl.TabPages.Contains(_existingCommitDetailsTabPage))
					{
						_bodyTabControl.TabPages.Remove(_existingCommitDetailsTabPage);
					}
				}
				ValidateInputs();
			}
			finally
			{
				_bodyTabControl.ResumeLayout();
			}
		}

		public string GetOnlineHelpKeyword()
		{
			return "";
		}

		/// <summary>
		/// OnLoad sets the override for the debug variant; otherwise the fallback topic is used.
		/// </summary>
		public string GetOnlineHelpUrl()
		{
			if (!string.IsNullOrWhiteSpace(OnlineHelpUrlOverride))
				return OnlineHelpUrlOverride;

			return OnlineHelpUrlFallback;
		}

		/// <summary>
		/// Wraps a boot app for the checked list; the display text is built once in the constructor
		/// and returned by ToString, which the list uses for showing and sorting items.
		/// </summary>
		private class SyncBootApListItem
		{
			internal readonly IBootAppDownloadInfo AppDownloadInfo;
			internal readonly string DisplayString;

			internal InstalledPLCModelBinding PLCInfo => AppDownloadInfo.PlcInfoFromServer;

			public SyncBootApListItem(IBootAppDownloadInfo appDownloadInfo)
			{
				AppDownloadInfo = appDownloadInfo ?? throw new ArgumentNullException(nameof(appDownloadInfo));
				// For example, a PLC named PLC1 with ID 7 and an application named Main shows as
				// "PLC1 (7) => Main".
				DisplayString =
					$"{PLCInfo.Name} ({PLCInfo.Id}) => {AppDownloadInfo.Application.Name}";
			}

			public override string ToString()
			{
				return DisplayString;
			}
		}

		/// <summary>
		/// Wraps an earlier commit for the commit combobox; ToString gives the one-line entry and
		/// FormattedDetails the text of the details tab.
		/// </summary>
		private class ExistingCommitListItem
		{
			private string _formattedDetails;

			public override string ToString()
			{
				return $"{ExistingCommit.Message} ({ExistingCommit.Timestamp.ToLocalTime()})" +
					(ExistingCommit.UserName==null?"":", "+ExistingCommit.UserName);
			}

			internal readonly Commit ExistingCommit;
			/// <summary>
			/// Built on first access and cached, so the text is formatted once per item.
			/// </summary>
			internal string FormattedDetails => _formattedDetails ?? (_formattedDetails = FormatDetails());

			public ExistingCommitListItem(Commit existingCommit) {
				ExistingCommit = existingCommit ?? throw new ArgumentNullException(nameof(existingCommit));
			}

			/// <summary>
			/// Writes ID, local time, optional user name and message, then one line per PLC
			/// followed by its applications.
			/// </summary>
			private string FormatDetails()
			{
				var builder = new StringBuilder();

				builder.AppendFormat(Resources.ExistingCommitListItemFormatCommitId, ExistingCommit.ID);
				builder.AppendLine();

				builder.AppendFormat(Resources.ExistingCommitListItemFormatTimestamp, ExistingCommit.Timestamp.ToLocalTime());
				builder.AppendLine();

				if (ExistingCommit.UserName != null)
				{
					builder.AppendFormat(Resources.ExistingCommitListItemFormatUserName, ExistingCommit.UserName);
					builder.AppendLine();
				}

				builder.AppendFormat(Resources.ExistingCommitListItemFormatCommitMessage, ExistingCommit.Message);
				builder.AppendLine();

				if (ExistingCommit.PLCs != null)
					foreach (var plc in ExistingCommit.PLCs)
					{
						builder.AppendFormat(
							Resources.ExistingCommitListItemFormatPlc,
							plc.Name,
							plc.DeviceIdentification?.Name);
						builder.AppendLine();

						if (plc.ApplicationIds != null)
						{
							foreach (var appId in plc.ApplicationIds)
							{
								// Application IDs are looked up in the commit's application list;
								// an ID with no match, e.g. 42, is shown as "(42)".
								var app = ExistingCommit.Applications.FirstOrDefault(a => a.ID == appId);
								builder.AppendFormat(Resources.ExistingCommitListItemFormatApplication, app?.Name ?? $"({appId})");
								builder.AppendLine();
							}
						}
					}

				return builder.ToString();
			}
		}
	}
}
