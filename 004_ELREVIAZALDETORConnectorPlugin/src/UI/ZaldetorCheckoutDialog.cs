/*
 * Shows a modal dialog where the user picks a server, a project and one of its commits, plus a
 * local folder and file name to check the commit out into. OnLoad fills the location and server
 * boxes from the continuation info, the pick list and the recent server URLs. Refresh fetches
 * projects into the project list. Selecting a project loads that project's commits, cached by
 * project ID, into the commit list. Selecting a commit sets the project name and the
 * archive-category state, which is cached per commit. LimitTo must be called before the dialog is
 * shown. OK runs the location, overwrite and compatibility checks, and callers then read
 * GetCheckoutInfo.
 */
namespace ELREVIA.ZALDETOR.Connector.Plugin.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;

    // using ELREVIA.ZALDETOR.AutomationServerCommon.ConnectorUtilities.UserOptions; // no such namespace in the repo, and nothing from it is used here
    using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
    using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
    using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;
    using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
    using ELREVIA.ZALDETOR.Connector.Plugin.Services;
    using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

    using _3S.ElreVia;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.OnlineHelp;
    using _3S.ElreVia.Controls.Common;
    // using _3S.ElreVia.FileCommands; // host namespace that nothing here uses (the stand-in has no type in it)
    using _3S.ElreVia.ProjectArchive;

    [ExcludeFromCodeCoverage]
    public partial class ZaldetorCheckoutDialog : Form, IComparer<ProjectModelBinding>, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Returned by GetOnlineHelpUrl whenever OnlineHelpUrlOverride is null, empty or
        /// whitespace.
        /// </summary>
        private const string OnlineHelpUrlFallback = "elrevia_automation_server.chm::/_casc_cmd_checkout_from_server.htm";

        /// <summary>
        /// The invalid file-name characters plus the double quote, held in a sorted set so each
        /// character appears once and lookups stay ordered.
        /// </summary>
        private static readonly IReadOnlyCollection<char> InvalidFileChars =
            new SortedSet<char>(Path.GetInvalidFileNameChars().Concat(new[] { '"' }));
        /// <summary>
        /// Same construction as InvalidFileChars, built from the invalid path characters instead.
        /// </summary>
        private static readonly IReadOnlyCollection<char> InvalidPathChars =
            new SortedSet<char>(Path.GetInvalidPathChars().Concat(new[] { '"' }));

        /// <summary>
        /// Holds a CancellationTokenSource only while a project refresh or a commit fetch is
        /// running; both create it and then dispose and null it in their finally blocks.
        /// </summary>
        private CancellationTokenSource _refreshTokenSource;
        /// <summary>
        /// The full project list from the last refresh. The project search box filters from this
        /// list into _lvProjects, so typing in the search box never loses projects.
        /// </summary>
        private List<ProjectModelBinding> _projects = new List<ProjectModelBinding>();
        /// <summary>
        /// Commit lists keyed by project ID and filled lazily by GetCommitsForProject. Both a
        /// server URL change and a refresh clear it, because the IDs belong to the server that was
        /// queried.
        /// </summary>
        private Dictionary<long, List<SimpleCommit>> _commits = new Dictionary<long, List<SimpleCommit>>();
        /// <summary>
        /// Archive items the user picked in the category dialog, or restored from the continuation
        /// info, keyed by commit. A missing entry means the default selection applies.
        /// </summary>
        private readonly Dictionary<SimpleCommit, IReadOnlyCollection<JsonItemImpl>> _cachedItemSelection =
            new Dictionary<SimpleCommit, IReadOnlyCollection<JsonItemImpl>>();
        /// <summary>
        /// Available archive items for each commit, computed once by GetCachedAvailableItems and
        /// reused afterwards.
        /// </summary>
        private readonly Dictionary<SimpleCommit, ProjectArchiveItems> _cachedAvailableItems =
            new Dictionary<SimpleCommit, ProjectArchiveItems>();
        /// <summary>
        /// Project ID to preselect. While it is set, a refresh fetches only this single project
        /// instead of all projects. The unlock button clears it.
        /// </summary>
        private long? _projectLimit = null;
        /// <summary>
        /// Commit ID to preselect in PopulateCommitList. The unlock button clears it.
        /// </summary>
        private long? _commitLimit = null;
        /// <summary>
        /// Optional predicate from LimitTo. Commits it rejects are never listed.
        /// </summary>
        private Predicate<SimpleCommit> _filterCommits;
        /// <summary>
        /// Flags naming what the unlock button may release. LimitTo widens this value, so releasing
        /// the server also releases the project, and releasing the project also releases the
        /// commit.
        /// </summary>
        private FixLevel _allowUnlock = FixLevel.None;
        /// <summary>
        /// Key under which DialogHelper stores and restores the window state. It is Guid.Empty when
        /// the parameterless constructor is used.
        /// </summary>
        private readonly Guid _guid;
        /// <summary>
        /// Optional. It supplies the initial project path and an earlier archive selection, and
        /// CheckCompatibility writes the chosen checkout info back into it.
        /// </summary>
        private readonly ZaldetorCommandLineContinuationInfo _continuationInfo;
        /// <summary>
        /// Kept as a field so _tbSearchProject_SetDefault can detach and re-attach the same
        /// delegate instance around writing the placeholder text.
        /// </summary>
        private EventHandler _searchProjectTextChanged;
        /// <summary>
        /// Same role as _searchProjectTextChanged, for the commit search box.
        /// </summary>
        private EventHandler _searchCommitTextChanged;
        /// <summary>
        /// Set while the selected commit has archive items whose categories have no implementation.
        /// CheckoutCommit then asks before continuing.
        /// </summary>
        private bool _missingCategories;
        /// <summary>
        /// Created on first use by _categoriesButton_Click and then kept, so the repository paths
        /// chosen in it survive between openings. OnDisposed disposes it.
        /// </summary>
        private CheckoutCategorySelectionDialog _categoryDialog = null;

        /// <summary>
        /// When set to non-blank text, this replaces OnlineHelpUrlFallback.
        /// </summary>
        internal string OnlineHelpUrlOverride { get; set; }

        /// <summary>
        /// Builds only the controls. The guid stays empty and the continuation info stays null.
        /// </summary>
        public ZaldetorCheckoutDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Chains to this() so that every control exists before the fields are assigned.
        /// </summary>
        public ZaldetorCheckoutDialog(Guid guid, ZaldetorCommandLineContinuationInfo continuationInfo)
            : this()
        {
            this._guid = guid;
            this._continuationInfo = continuationInfo;
        }

        /// <summary>
        /// Fills the combo boxes, installs the sorters and the search placeholders, and hooks
        /// disposal. The steps run after any LimitTo call, so the Enabled and Text checks below
        /// respect values that LimitTo already set.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // In the designer, none of the runtime setup below is run.
            if (this.DesignMode)
            {
                return;
            }

            DialogHelper.RestoreStateWithPosition(this, this._guid);

            this._cbProjectLocation.Items.Clear();

            // Example: a passed path of C:\Work\Line4.project gives the location C:\Work and the
            // name Line4.project. A root path yields a null directory, which is added as an empty
            // entry.
            string passedProjectPath = this._continuationInfo?.CheckoutInfo?.ProjectPath;
            if (passedProjectPath != null && !string.IsNullOrWhiteSpace(passedProjectPath))
            {
                var projectPath = Path.GetDirectoryName(passedProjectPath);
                this._cbProjectLocation.Items.Add(projectPath ?? "");
                this.ProjectLocation = projectPath;
                this.ProjectName = Path.GetFileName(passedProjectPath);
            }

            // Pick-list folders are appended after the passed location, so the passed location
            // stays at index 0.
            this.AddProjectLocations(this._cbProjectLocation.Items);

            // Picks the first entry only if the box is editable and still empty.
            if (this._cbProjectLocation.Enabled && string.IsNullOrWhiteSpace(this._cbProjectLocation.Text) && this._cbProjectLocation.Items.Count >= 1)
            {
                this._cbProjectLocation.SelectedIndex = 0;
            }

            // After a resize, any unfocused combo box text is left unselected, so it does not look
            // highlighted.
            this._cbProjectLocation.Resize += (sender, evt) =>
                                                  {
                                                      if (!this._cbProjectLocation.Focused)
                                                      {
                                                          this._cbProjectLocation.SelectionLength = 0;
                                                      }
                                                  };

            IReadOnlyList<string> recentServers = APEnvironment.OptionsHelper.GetRecentServerUrls();

            this._cbServerUrl.Items.Clear();
            foreach (string recentServer in recentServers)
            {
                this._cbServerUrl.Items.Add(recentServer);
            }

            // Falls back to the most recent server only when the box is editable, empty and at
            // least one recent URL exists.
            if (this._cbServerUrl.Enabled && string.IsNullOrWhiteSpace(this._cbServerUrl.Text) && recentServers.Count >= 1)
            {
                this._cbServerUrl.Text = recentServers.FirstOrDefault() ?? string.Empty;
            }

            this._cbServerUrl.Resize += (sender, evt) =>
                                            {
                                                if (!this._cbServerUrl.Focused)
                                                {
                                                    this._cbServerUrl.SelectionLength = 0;
                                                }
                                            };

            // The sorters are replaced by the ColumnClick handlers' settings. Sorting only happens
            // when Sort is called there.
            this._lvProjects.ListViewItemSorter = new ProjectSorter();
            this._lvCommits.ListViewItemSorter = new CommitSorter();

            // Each search box shows gray placeholder text until it gains focus; Enter and Leave
            // swap between the placeholder and real input.
            this._searchProjectTextChanged = this._tbSearchProject_TextChanged;
            this._tbSearchProject.Enter += this._tbSearchProject_Enter;
            this._tbSearchProject.Leave += this._tbSearchProject_Leave;
            this._tbSearchProject_SetDefault();

            this._searchCommitTextChanged = this._tbSearchCommit_TextChanged;
            this._tbSearchCommit.Enter += this._tbSearchCommit_Enter;
            this._tbSearchCommit.Leave += this._tbSearchCommit_Leave;
            this._tbSearchCommit_SetDefault();

            this.Disposed += this.OnDisposed;
        }

        /// <summary>
        /// Adds the distinct parent folders of the pick-list entries in pick-list order, comparing
        /// them without regard to case. Entries whose path is too long or malformed are skipped, so
        /// one bad entry does not stop the rest.
        /// </summary>
        private void AddProjectLocations(ComboBox.ObjectCollection cbProjectLocation)
        {
            IPickListService pickListService = APEnvironment.PickListServiceOrNull;
            if (pickListService == null || pickListService.Count == 0)
            {
                return;
            }

            // The set only tracks folders seen in this call. For example, C:\A\x.project and
            // c:\a\y.project add C:\A once.
            HashSet<string> projectPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < pickListService.Count; ++i)
            {
                try
                {
                    string path = Path.GetDirectoryName(pickListService.GetPath(i));
                    if (path != null && projectPaths.Add(path))
                    {
                        cbProjectLocation.Add(path);
                    }
                }
                catch (PathTooLongException)
                {
                    continue;
                }
                catch (ArgumentException)
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// Saves the window state before the base close logic runs, under the same key used to
        /// restore it in OnLoad.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            DialogHelper.StoreState(this, this._guid);
            base.OnClosed(e);
        }

        /// <summary>
        /// Disposes the category dialog this form created, because it is not in the designer's
        /// components container.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            this._categoryDialog?.Dispose();
            this._categoryDialog = null;
        }

        /// <summary>
        /// Setting null stores an empty string.
        /// </summary>
        public string ProjectName
        {
            get => this._tbProjectName.Text;
            set => this._tbProjectName.Text = value ?? string.Empty;
        }

        /// <summary>
        /// Setting null stores an empty string. The value is the raw combo box text and may name a
        /// folder that does not exist yet.
        /// </summary>
        public string ProjectLocation
        {
            get => this._cbProjectLocation.Text;
            set => this._cbProjectLocation.Text = value ?? string.Empty;
        }

        /// <summary>
        /// Combines ProjectLocation and ProjectName through ProjectArchiveCategoryHelper. Each read
        /// recomputes it from the current text.
        /// </summary>
        public string ProjectPath => ProjectArchiveCategoryHelper.CalculateProjectPath(this.ProjectLocation, this.ProjectName);

        /// <summary>
        /// Null when the combo box text does not parse as a server URL. Otherwise it is a Uri built
        /// from the parsed string.
        /// </summary>
        public Uri ServerUrl
        {
            get
            {
                if (!this._cbServerUrl.Text.TryParseZaldetorUrl(out var serverUrl))
                {
                    return null;
                }

                return new Uri(serverUrl);
            }
        }

        /// <summary>
        /// Runs an automatic refresh only when a server URL is present, the project list is enabled
        /// and still empty. base.OnShown raises Shown first, so a LimitTo preselect has either
        /// filled the list or disabled it, and no second refresh follows.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (string.IsNullOrWhiteSpace(this._cbServerUrl.Text) ||
                !this._lvProjects.Enabled ||
                this._lvProjects.Items.Count > 0)
            {
                return;
            }

            this._bRefresh_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Set by the selection handlers and RefreshSelectedProject. It stays null until a project
        /// row is selected.
        /// </summary>
        public ProjectModelBinding SelectedProject { get; private set; } = null;

        /// <summary>
        /// Set by RefreshSelectedCommit. It is the commit that checkout uses, and the key of both
        /// per-commit caches.
        /// </summary>
        public SimpleCommit SelectedCommit { get; private set; } = null;

        /// <summary>
        /// Chooses archive items in this order: the user's selection for the selected commit, then
        /// the default selection of the available items, then an empty array.
        /// </summary>
        public ZaldetorProjectArchiveExtractInfo GetArchiveExtractInfo()
        {
            this._cachedItemSelection.TryGetValue(this.SelectedCommit, out IReadOnlyCollection<JsonItemImpl> itemSelection);
            if (itemSelection == null)
            {
                itemSelection = this.GetCachedAvailableItems()?.DefaultSelection ?? Array.Empty<JsonItemImpl>();
            }

            return new ZaldetorProjectArchiveExtractInfo
            {
                DeviceRepositoryPath = this.DeviceRepositoryPath,
                LibraryRepositoryPath = this.LibraryRepositoryPath,
                ProjectArchiveItems = itemSelection
            };
        }

        /// <summary>
        /// Null until the category dialog has been created, which happens on the first click of the
        /// categories button.
        /// </summary>
        private string DeviceRepositoryPath => this._categoryDialog?.SelectedDeviceRepositoryPath;

        private string LibraryRepositoryPath => this._categoryDialog?.SelectedLibraryRepositoryPath;

        /// <summary>
        /// Locks fields and schedules a preselect; call it before the dialog is shown. A fixed
        /// commit implies a fixed project and server, and a fixed project implies a fixed server.
        /// Example: fixLevel = ProjectId with allowUnlock = ProjectId disables the project list,
        /// forces the server box read-only and adds CommitId to _allowUnlock. One unlock click then
        /// frees both lists.
        /// </summary>
        public void LimitTo(Uri serverUrl, long? projectId, long? commitId, FixLevel fixLevel = FixLevel.None, FixLevel allowUnlock = FixLevel.None, Predicate<SimpleCommit> fiterCommits = null)
        {
            this._allowUnlock = allowUnlock;
            this._filterCommits = fiterCommits;
            this._projectLimit = projectId;
            this._commitLimit = commitId;
            if (fixLevel.HasFlag(FixLevel.CommitId))
            {
                // A commit lock is accepted with either a commit ID or a project ID; the exception
                // is thrown only when both are missing.
                if (!commitId.HasValue && !projectId.HasValue)
                {
                    throw new ArgumentNullException(nameof(commitId));
                }

                // Widening fixLevel here makes the ProjectId and ServerUrl blocks below run as
                // well, including their null checks.
                fixLevel |= FixLevel.ServerUrl | FixLevel.ProjectId;
                this._lvProjects.Enabled = false;
                this._tbSearchProject.Enabled = false;
                this._lvCommits.Enabled = false;
                this._tbSearchCommit.Enabled = false;
                if (this._allowUnlock.HasFlag(FixLevel.CommitId))
                {
                    this._unlockLimitsButton.Visible = true;
                    this._unlockLimitsButton.Enabled = true;
                }
            }

            if (fixLevel.HasFlag(FixLevel.ProjectId))
            {
                if (!projectId.HasValue)
                {
                    throw new ArgumentNullException(nameof(projectId));
                }

                fixLevel |= FixLevel.ServerUrl;
                this._lvProjects.Enabled = false;
                this._tbSearchProject.Enabled = false;
                if (this._allowUnlock.HasFlag(FixLevel.ProjectId))
                {
                    this._unlockLimitsButton.Visible = true;
                    this._unlockLimitsButton.Enabled = true;
                    this._allowUnlock |= FixLevel.CommitId;
                }
            }

            if (fixLevel.HasFlag(FixLevel.ServerUrl))
            {
                if (serverUrl == null)
                {
                    throw new ArgumentNullException(nameof(serverUrl));
                }

                this._cbServerUrl.Enabled = false;
                // The fixed URL is written into the box here, so OnLoad's fallback to the most
                // recent server does not replace it.
                this._cbServerUrl.Text = serverUrl.AbsoluteUri;
                if (this._allowUnlock.HasFlag(FixLevel.ServerUrl))
                {
                    this._unlockLimitsButton.Visible = true;
                    this._unlockLimitsButton.Enabled = true;
                    this._allowUnlock |= FixLevel.ProjectId;
                }
            }

            if (fixLevel.HasFlag(FixLevel.LocalPath))
            {
                this._cbProjectLocation.Enabled = false;
                this._bLocation.Enabled = false;
                if (this._allowUnlock.HasFlag(FixLevel.LocalPath))
                {
                    this._unlockLimitsButton.Visible = true;
                    this._unlockLimitsButton.Enabled = true;
                }
            }

            if (fixLevel.HasFlag(FixLevel.ArchiveCategories))
            {
                this._categoriesButton.Enabled = false;
                this._categoriesButton.Visible = false;
                this._categoriesLabel.Visible = false;
                if (this._allowUnlock.HasFlag(FixLevel.ArchiveCategories))
                {
                    this._unlockLimitsButton.Visible = true;
                    this._unlockLimitsButton.Enabled = true;
                }
            }

            // The handler removes itself after its first run, so the preselect happens once, after
            // the form is visible, with the values captured in this call.
            EventHandler onShown = null;
            onShown = (sender, args) =>
                      {
                          this.Preselect(serverUrl, projectId, commitId);
                          this.Shown -= onShown;
                      };
            this.Shown += onShown;
        }

        /// <summary>
        /// Writes the URL and clears its text selection. A refresh follows only if there is an ID
        /// to preselect and the refresh button is enabled; it is disabled while a refresh is
        /// running.
        /// </summary>
        private void Preselect(Uri serverUrl, long? projectId, long? commitId)
        {
            if (serverUrl != null)
            {
                this._cbServerUrl.Text = serverUrl.ToString();
                this._cbServerUrl.Select(0, 0);
            }

            if ((!projectId.HasValue && !commitId.HasValue) || !this._bRefresh.Enabled)
            {
                return;
            }

            this._bRefresh_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Releases each lock that _allowUnlock permits, then hides the button, so it works once.
        /// Clearing _commitLimit and _filterCommits stops later commit lists from being preselected
        /// or filtered.
        /// </summary>
        private void _unlockLimitsButton_Click(object sender, EventArgs e)
        {
            if (this._allowUnlock.HasFlag(FixLevel.CommitId))
            {
                this._lvProjects.Enabled = true;
                this._tbSearchProject.Enabled = true;
                this._lvCommits.Enabled = true;
                this._tbSearchCommit.Enabled = true;
                this._commitLimit = null;
                this._filterCommits = null;
            }

            if (this._allowUnlock.HasFlag(FixLevel.ProjectId))
            {
                this._lvProjects.Enabled = true;
                this._tbSearchProject.Enabled = true;
                this._projectLimit = null;
                // With the project limit gone, this refresh fetches every project instead of the
                // single locked one.
                this._bRefresh_Click(this, EventArgs.Empty);
            }

            if (this._allowUnlock.HasFlag(FixLevel.ServerUrl))
            {
                this._cbServerUrl.Enabled = true;
            }

            if (this._allowUnlock.HasFlag(FixLevel.LocalPath))
            {
                this._bLocation.Enabled = true;
                this._cbProjectLocation.Enabled = true;
            }

            if (this._allowUnlock.HasFlag(FixLevel.ArchiveCategories))
            {
                this._categoriesButton.Enabled = true;
                this._categoriesButton.Visible = true;
                this._categoriesLabel.Visible = true;
            }

            this._unlockLimitsButton.Visible = false;
            this._unlockLimitsButton.Enabled = false;
        }

        /// <summary>
        /// Returns the Tag of the first selected row, or null when nothing is selected. The cast
        /// assumes the list's rows carry tags of type T, as both list-filling paths set them.
        /// </summary>
        private T GetSelectedObject<T>(ListView listView)
            where T : class
        {
            if (listView.SelectedItems.Count > 0)
            {
                return (T)listView.SelectedItems[0].Tag;
            }

            return null;
        }

        /// <summary>
        /// A new server makes the cached commits meaningless, so the commit list, its groups and
        /// the cache are cleared before the inputs are checked again.
        /// </summary>
        private void _cbServerUrl_TextChanged(object sender, EventArgs e)
        {
            this._lvCommits.Items.Clear();
            this._lvCommits.Groups.Clear();
            this._commits.Clear();
            this.ValidateInputs();
        }

        /// <summary>
        /// Fetches either every project or only the limited one, lists them, and reselects the
        /// limited project. The finally block always restores the lists, the cursor, the refresh
        /// button, the token source and the progress. ValidateInputs at the end is skipped when the
        /// fetch returns no projects, because that path returns from inside the try.
        /// </summary>
        private void _bRefresh_Click(object sender, EventArgs e)
        {
            Cursor oldCursor = this.Cursor;
            IProgressCallback progress = null;
            try
            {
                this._refreshTokenSource = new CancellationTokenSource();
                CancellationToken cancellationToken = this._refreshTokenSource.Token;
                // Disabling the button during the fetch also keeps Preselect from starting a
                // second refresh.
                this._bRefresh.Enabled = false;
                this.Cursor = Cursors.WaitCursor;
                this._lvProjects.BeginUpdate();
                this._lvProjects.Items.Clear();
                this._lvCommits.BeginUpdate();
                this._lvCommits.Items.Clear();
                this._commits.Clear();
                try
                {
                    progress = APEnvironment.Engine.StartLengthyOperation();
                    Uri serverUrl = this.ServerUrl;

                    if (!this._projectLimit.HasValue)
                    {
                        progress.NextTask("Fetching all projects...");
                        this._projects.Clear();
                        // The call is waited on through AwaitMessageLoop with the progress
                        // callback and the token source. A null result leaves the project list
                        // empty.
                        List<ProjectModelBinding> projects = APEnvironment.ZaldetorRestApiService
                            .GetAllProjectsAsync(serverUrl, token: cancellationToken)
                            .AwaitMessageLoop(progress, this._refreshTokenSource);
                        if (projects != null)
                        {
                            this._projects.AddRange(projects);
                        }
                    }
                    else
                    {
                        progress.NextTask("Fetching project...");
                        this._projects.Clear();
                        this._projects.Add(APEnvironment.ZaldetorRestApiService
                            .GetProject(serverUrl, this._projectLimit.Value)
                            .AwaitMessageLoop(progress, this._refreshTokenSource));
                    }

                    bool bProjects = this._projects.Count > 0;
                    // With no projects, the search box and the list are hidden and the "no
                    // projects" label is shown instead.
                    this._tbSearchProject.Visible = this._lvProjects.Visible = bProjects;
                    this._noProjectsFoundLabel.Visible = !bProjects;
                    // A cancellation requested during the fetch ends up in the cancel filter below
                    // and is ignored without a message.
                    cancellationToken.ThrowIfCancellationRequested();

                    if (this._projects.Count == 0)
                    {
                        return;
                    }

                    foreach (ProjectModelBinding project in this._projects)
                    {
                        var newItem = new ListViewItem(project.ID.ToString());
                        newItem.SubItems.Add(project.Name);
                        newItem.Tag = project;
                        this._lvProjects.Items.Add(newItem);
                    }

                    this._lvProjects.Refresh();
                    // Selecting the limited project raises SelectedIndexChanged, which loads that
                    // project's commits and preselects _commitLimit.
                    if (this._projectLimit.HasValue)
                    {
                        ProjectModelBinding currentChoice = null;
                        ListViewItem currentItemChoice = null;
                        foreach (ListViewItem item in this._lvProjects.Items)
                        {
                            if (item.Tag is ProjectModelBinding project && this._projectLimit == project.ID)
                            {
                                currentChoice = project;
                                currentItemChoice = item;
                                break;
                            }
                        }

                        if (currentChoice != null)
                        {
                            currentItemChoice.Selected = true;
                            currentItemChoice.EnsureVisible();
                        }
                    }
                }
                catch (Exception refreshException) when ((refreshException is OperationCanceledException) ||
                                                         (refreshException is ZALDETORUserCanceledException) ||
                                                         (refreshException.InnerException is OperationCanceledException) ||
                                                         (refreshException.InnerException is ZALDETORUserCanceledException))
                {
                    // ignore
                }
                catch (Exception ex)
                {
                    APEnvironment.EdgeGatewayServiceUI.HandleException(ex, "Failed to fetch the available projects from the Automation server:", "ZALDETORCheckoutRefresh_GetProjects");
                }
            }
            finally
            {
                // Columns are resized only when rows exist; with no rows, resizing to content
                // would shrink every column to nothing.
                if (this._lvProjects.Items.Count > 0)
                {
                    this._lvProjects.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
                }

                this._lvProjects.EndUpdate();
                if (this._lvCommits.Items.Count > 0)
                {
                    this._lvCommits.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
                }

                this._lvCommits.EndUpdate();
                this.Cursor = oldCursor;
                this._bRefresh.Enabled = true;
                this._refreshTokenSource?.Dispose();
                this._refreshTokenSource = null;
                progress?.Finish();
            }

            this.ValidateInputs();
        }

        /// <summary>
        /// Starts the folder browser at the current location text and takes its result only when
        /// the user confirms.
        /// </summary>
        private void _bLocation_Click(object sender, EventArgs e)
        {
            this._folderBrowserDialog.SelectedPath = this._cbProjectLocation.Text;
            if (this._folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                this._cbProjectLocation.Text = this._folderBrowserDialog.SelectedPath;
            }
        }

        private void _lvCommits_DoubleClick(object sender, EventArgs e)
        {
            this.CheckoutCommit();
        }

        private void _bOk_Click(object sender, EventArgs e)
        {
            this.CheckoutCommit();
        }

        /// <summary>
        /// Used by both the OK button and a double click on a commit. Setting DialogResult to None
        /// keeps the modal dialog open; Cancel and OK close it. The checks run in order: inputs,
        /// location and overwrite, compatibility, missing categories. Only then are the server URL
        /// and project path recorded as recent.
        /// </summary>
        private void CheckoutCommit()
        {
            if (!this.ValidateInputs())
            {
                this.DialogResult = DialogResult.None;
                return;
            }

            try
            {
                // Yes continues, No keeps the dialog open for corrections, and Cancel closes the
                // whole dialog.
                switch (this.CheckProjectLocation())
                {
                    case PromptResult.Cancel:
                        this.DialogResult = DialogResult.Cancel;
                        return;
                    case PromptResult.No:
                        this.DialogResult = DialogResult.None;
                        return;
                    default:
                        break;
                }

                if (!this.CheckCompatibility())
                {
                    this.DialogResult = DialogResult.Cancel;
                    return;
                }

                // The missing-category prompt appears only when no compatibility check is
                // available, and it defaults to No.
                if (this._missingCategories && !APEnvironment.ProjectInspectionHelper.CompatibilityCheckIsAvailable)
                {
                    switch (APEnvironment.MessageService.Prompt(Resources.PromptArchivecategoriesMissing, PromptChoice.YesNo, PromptResult.No, nameof(Resources.PromptArchivecategoriesMissing)))
                    {
                        case PromptResult.Yes:
                            break;
                        case PromptResult.No:
                            this.DialogResult = DialogResult.None;
                            return;
                    }
                }

                // add server url to recent urls
                APEnvironment.OptionsHelper.AddRecentServerUrl(this.ServerUrl);
                APEnvironment.PickListServiceOrNull?.Add(this.ProjectPath);
            }
            catch (Exception exception)
            {
                // Failures here, such as a folder that cannot be created, are shown to the user
                // and leave the dialog open.
                APEnvironment.MessageService.Error(exception.Message, "ZALDETORCheckout_LocationAndProjectCheck", exception);
                this.DialogResult = DialogResult.None;
                return;
            }

            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Returns true without inspecting when there is no continuation info or no check is
        /// available. Otherwise it disables every enabled top-level control and pumps messages so
        /// the form repaints. It stores the current choice in the continuation info, then runs the
        /// check with DoEvents as its pump.
        /// </summary>
        private bool CheckCompatibility()
        {
            if (this._continuationInfo == null)
            {
                return true;
            }

            if (!APEnvironment.ProjectInspectionHelper.CompatibilityCheckIsAvailable)
            {
                return true;
            }

            IProgressCallback progress = null;
            var chilren = new List<Control>(this.Controls.Count);
            try
            {
                progress = APEnvironment.Engine.StartLengthyOperation();
                progress.NextTask(Resources.InspectingProjectForCompatibility);
                this.UseWaitCursor = true;
                chilren.AddRange(this.Controls.Cast<Control>().Where((c) => c.Enabled));
                foreach (var control in chilren)
                {
                    control.Enabled = false;
                }

                System.Windows.Forms.Application.DoEvents();
                var projectPath = this.ProjectPath;
                // This side effect is what GetCheckoutInfo later returns when the compatibility
                // check is available.
                this._continuationInfo.CheckoutInfo = new ZaldetorCheckoutInfo(this.ServerUrl, this.SelectedCommit, projectPath, this.GetArchiveExtractInfo());
                return APEnvironment.ProjectInspectionHelper.CheckCompatibility(this._continuationInfo, progress, System.Windows.Forms.Application.DoEvents);
            }
            finally
            {
                // Re-enables only the controls this method disabled, so controls that were already
                // disabled stay that way.
                foreach (var control in chilren)
                {
                    control.Enabled = true;
                }

                this.UseWaitCursor = false;
                progress?.Finish();
                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// Reuses the checkout info that CheckCompatibility stored when a check is available.
        /// Otherwise it builds a fresh one from the current server, commit, path and archive
        /// selection.
        /// </summary>
        public IZaldetorCheckoutInfo GetCheckoutInfo()
        {
            if (APEnvironment.ProjectInspectionHelper.CompatibilityCheckIsAvailable)
            {
                if (this._continuationInfo?.CheckoutInfo != null)
                {
                    return this._continuationInfo.CheckoutInfo;
                }
            }

            return new ZaldetorCheckoutInfo(this.ServerUrl, this.SelectedCommit, this.ProjectPath, this.GetArchiveExtractInfo());
        }

        /// <summary>
        /// Returns Yes to proceed, No to keep the dialog open, or Cancel to close it. A locked
        /// location skips all checks. A missing folder is created only after confirmation, which
        /// defaults to Yes. An existing project file whose hash equals the commit's blob storage
        /// path is accepted without a prompt.
        /// </summary>
        private PromptResult CheckProjectLocation()
        {
            if (!this._cbProjectLocation.Enabled && !this._bLocation.Enabled)
            {
                return PromptResult.Yes;
            }

            if (!Directory.Exists(this.ProjectLocation))
            {
                switch (APEnvironment.MessageService.Prompt(Resources.PromptCreateProjectLocation, PromptChoice.YesNoCancel, PromptResult.Yes, nameof(Resources.PromptCreateProjectLocation), this.ProjectLocation))
                {
                    case PromptResult.Yes:
                        Directory.CreateDirectory(this.ProjectLocation);
                        break;
                    case PromptResult.Cancel:
                        return PromptResult.Cancel;
                    default:
                        return PromptResult.No;
                }
            }

            var projectPath = this.ProjectPath;
            if (!File.Exists(projectPath))
            {
                return PromptResult.Yes;
            }

            // Hashing failures are recorded as a message and fall through to the overwrite prompt;
            // they do not abort the checkout.
            try
            {
                string hash1 = this.SelectedCommit?.SourceInfo?.BlobStoragePath?.ToString();
                if (!string.IsNullOrWhiteSpace(hash1) && hash1 == APEnvironment.ZaldetorBlobService.HashFile(new FileInfo(projectPath)))
                {
                    return PromptResult.Yes;
                }
            }
            catch (Exception exception)
            {
                ZALDETORMessage.CreateAndAddExceptionMessage(exception.Message, exception);
            }
            
            // The overwrite prompt defaults to No. Any answer other than Yes or Cancel keeps the
            // dialog open.
            switch (APEnvironment.MessageService.Prompt(Resources.PromptOverwriteProject, PromptChoice.YesNoCancel, PromptResult.No, nameof(Resources.PromptOverwriteProject), projectPath))
            {
                case PromptResult.Cancel:
                    return PromptResult.Cancel;
                default:
                    return PromptResult.No;
                case PromptResult.Yes:
                    return PromptResult.Yes;
            }
        }

        /// <summary>
        /// Returns the cached list when present. Otherwise it fetches the commits synchronously
        /// through AwaitMessageLoop without a progress display and caches the result. On any
        /// failure it returns an empty list and caches nothing, so selecting the project again
        /// retries the fetch.
        /// </summary>
        private List<SimpleCommit> GetCommitsForProject(long projectId)
        {
            this._commits.TryGetValue(projectId, out var commits);
            if (commits != null)
            {
                return commits;
            }

            try
            {
                this._refreshTokenSource = new CancellationTokenSource();
                CancellationToken cancellationToken = this._refreshTokenSource.Token;
                Uri serverUrl = this.ServerUrl;
                try
                {
                    commits = APEnvironment.ZaldetorRestApiService.GetCommitsOfProject(
                        serverUrl,
                        projectId,
                        cancellationToken)
                        .AwaitMessageLoop(null, null);
                    this._commits.Add(projectId, commits);
                }
                catch
                {
                    commits = new List<SimpleCommit>();
                    this._commits.Remove(projectId);
                }
            }
            finally
            {
                this._refreshTokenSource?.Dispose();
                this._refreshTokenSource = null;
            }

            return commits;
        }

        /// <summary>
        /// Sets bValid to false only on failure and never back to true, so a caller can gather
        /// several checks into one flag.
        /// </summary>
        private void RefreshSelectedProject(ref bool bValid)
        {
            this.SelectedProject = this.GetSelectedObject<ProjectModelBinding>(this._lvProjects);
            if (this.SelectedProject == null)
            {
                this._errorProvider.SetError(this._lvProjects, "Please select a project");
                bValid = false;
                return;
            }

            this._errorProvider.SetError(this._lvProjects, string.Empty);
        }

        /// <summary>
        /// Updates the selection error, then derives the project name from the commit's file name.
        /// For example, Line4.project becomes Line4. It then sets the categories button and label
        /// from the available archive items, and finally the missing-category display.
        /// </summary>
        private void RefreshSelectedCommit(ref bool bValid)
        {
            this.SelectedCommit = this.GetSelectedObject<SimpleCommit>(this._lvCommits);
            if (this.SelectedCommit == null)
            {
                this._errorProvider.SetError(this._lvCommits, "Please select a commit");
                bValid = false;
            }
            else
            {
                this._errorProvider.SetError(this._lvCommits, string.Empty);

                string projName = this.SelectedCommit.SourceInfo?.ProjectFileName;
                projName = projName?.Substring(0, projName.LastIndexOf(".", StringComparison.Ordinal));
                this._tbProjectName.Text = projName ?? string.Empty;
            }

            // With no available archive items, the button is disabled and the label cleared. A
            // non-default selection shows a formatted count of selected against available items;
            // otherwise the default label is shown.
            var allItems = this.GetCachedAvailableItems();

            if (allItems == null || !allItems.Any)
            {
                this._categoriesButton.Enabled = false;
                this._categoriesLabel.Text = string.Empty;
            }
            else
            {
                if (this._cachedItemSelection.TryGetValue(this.SelectedCommit, out IReadOnlyCollection<JsonItemImpl> itemSelection) &&
                    !allItems.SelectionIsEqualToDefault(itemSelection))
                {
                    this._categoriesButton.Enabled = true;
                    this._categoriesLabel.Text = string.Format(Resources.ArchiveExtractSelectedLable, itemSelection.Count, allItems.AvailableItemCount);
                }
                else
                {
                    this._categoriesButton.Enabled = true;
                    this._categoriesLabel.Text = Resources.ArchiveExtractDefaultLabel;
                }
            }

            this.CheckAndSetInfoForMissingCategories(allItems);
        }

        /// <summary>
        /// Orders projects with null first, then by name in the current culture, then by
        /// ModifiedAt, then by ID. Example: two projects both named Line with the same ModifiedAt
        /// are ordered by ID, 3 before 7.
        /// </summary>
        public int Compare(ProjectModelBinding x, ProjectModelBinding y)
        {
            if (x == y)
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }

            int firstCompare = string.Compare(x.Name, y.Name, StringComparison.CurrentCulture);
            if (firstCompare != 0)
            {
                return firstCompare;
            }
            int secondCompare = x.ModifiedAt.CompareTo(y.ModifiedAt);
            if (secondCompare != 0)
            {
                return secondCompare;
            }
            return x.ID.CompareTo(y.ID);
        }

        #region filtering
        /// <summary>
        /// The handler is detached while the placeholder is written, so the placeholder text is
        /// never used as a filter. The gray color marks the placeholder state that the Enter
        /// handler checks.
        /// </summary>
        private void _tbSearchProject_SetDefault()
        {
            this._tbSearchProject.TextChanged -= this._searchProjectTextChanged;
            this._tbSearchProject.Text = global::ELREVIA.ZALDETOR.Connector.Plugin.Properties.Resources.Search;
            this._tbSearchProject.ForeColor = Color.Gray;
            this._tbSearchProject.TextChanged += this._searchProjectTextChanged;
        }

        /// <summary>
        /// Black text means real input is already there. Clearing the placeholder raises
        /// TextChanged with empty text, which lists every project. Entering the project search also
        /// resets the commit search.
        /// </summary>
        private void _tbSearchProject_Enter(object sender, EventArgs e)
        {
            if (this._tbSearchProject.ForeColor == Color.Black)
            {
                return;
            }

            this._tbSearchProject.Text = string.Empty;
            this._tbSearchProject.ForeColor = Color.Black;
            this._tbSearchCommit_SetDefault();
        }

        /// <summary>
        /// Text that is only whitespace brings back the placeholder.
        /// </summary>
        private void _tbSearchProject_Leave(object sender, EventArgs e)
        {
            if (this._tbSearchProject.Text.Trim() == string.Empty)
            {
                this._tbSearchProject_SetDefault();
            }
        }

        private void _tbSearchCommit_SetDefault()
        {
            this._tbSearchCommit.TextChanged -= this._searchCommitTextChanged;
            this._tbSearchCommit.Text = global::ELREVIA.ZALDETOR.Connector.Plugin.Properties.Resources.Search;
            this._tbSearchCommit.ForeColor = Color.Gray;
            this._tbSearchCommit.TextChanged += this._searchCommitTextChanged;
        }

        /// <summary>
        /// Clearing the placeholder here refilters the commits with empty text, which shows all of
        /// them again.
        /// </summary>
        private void _tbSearchCommit_Enter(object sender, EventArgs e)
        {
            if (this._tbSearchCommit.ForeColor == Color.Black)
            {
                return;
            }

            this._tbSearchCommit.Text = string.Empty;
            this._tbSearchCommit.ForeColor = Color.Black;
        }

        private void _tbSearchCommit_Leave(object sender, EventArgs e)
        {
            if (this._tbSearchCommit.Text.Trim() == string.Empty)
            {
                this._tbSearchCommit_SetDefault();
            }
        }

        /// <summary>
        /// Resets the commit search, loads the selected project's commits, then moves focus to a
        /// commit preselected by _commitLimit so keyboard input goes there.
        /// </summary>
        private void _lvProjects_SelectedIndexChanged(object sender, EventArgs e)
        {
            this._tbSearchCommit_SetDefault();
            this.SelectedProject = this.GetSelectedObject<ProjectModelBinding>(this._lvProjects);

            if (this.SelectedProject != null)
            {
                this.PopulateCommitList(this.GetCommitsForProject(this.SelectedProject.ID));
            }

            if (this._lvCommits.SelectedItems.Count > 0)
            {
                this._lvCommits.Select();
                this._lvCommits.SelectedItems[0].Focused = true;
            }
        }

        private void _lvCommits_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ValidateInputs();
        }

        /// <summary>
        /// Keeps a project if its ID contains the text or its name contains it regardless of case.
        /// Example: 12 matches ID 112 and the name Cell12. The commit list is cleared because
        /// rebuilding the project rows drops the previous selection.
        /// </summary>
        private void _tbSearchProject_TextChanged(object sender, EventArgs e)
        {
            this._lvProjects.BeginUpdate();
            this._lvProjects.Items.Clear();
            foreach (var project in this._projects)
            {
                var projectName = project.Name ?? string.Empty;
                if (!project.ID.ToString().Contains(this._tbSearchProject.Text) &&
                    projectName.IndexOf(this._tbSearchProject.Text, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    continue;
                }

                var newItem = new ListViewItem(project.ID.ToString());
                newItem.SubItems.Add(projectName);
                newItem.Tag = project;
                this._lvProjects.Items.Add(newItem);
            }

            this._lvProjects.Refresh();
            if (this._lvProjects.Items.Count > 0)
            {
                this._lvProjects.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            }

            this._lvProjects.EndUpdate();
            this._lvCommits.BeginUpdate();
            this._lvCommits.Items.Clear();
            this._lvCommits.EndUpdate();
            this.ValidateInputs();
        }

        /// <summary>
        /// Keeps a commit if the text appears in its ID, its user name ignoring case, its local
        /// timestamp in current-culture format, or its message ignoring case. A null user name
        /// counts as no match. The search runs over the cached commits of the selected project.
        /// </summary>
        private void _tbSearchCommit_TextChanged(object sender, EventArgs e)
        {
            if (this.SelectedProject == null)
            {
                return;
            }

            List<SimpleCommit> commitsToShow = new List<SimpleCommit>();
            var commits = this.GetCommitsForProject(this.SelectedProject.ID);
            foreach (var commit in commits)
            {
                if (!commit.ID.ToString().Contains(this._tbSearchCommit.Text) &&
                    (!commit.UserName?.ToLower().Contains(this._tbSearchCommit.Text.ToLower()) ?? true) &&
                    !commit.Timestamp.ToLocalTime().ToString(CultureInfo.CurrentCulture).Contains(this._tbSearchCommit.Text) &&
                    (commit.Message ?? string.Empty).IndexOf(this._tbSearchCommit.Text, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    continue;
                }

                commitsToShow.Add(commit);
            }

            this.PopulateCommitList(commitsToShow);
        }

        /// <summary>
        /// Lists commits that have SourceInfo and pass _filterCommits. ToList makes a new list, so
        /// RemoveAll never alters the cached list. With a commit limit, an exact ID match is
        /// selected; otherwise the highest ID shown is. Example: limit 50 with shown IDs 12, 48 and
        /// 45 selects 48. The finally block also runs on the early returns.
        /// </summary>
        private void PopulateCommitList(List<SimpleCommit> commits)
        {
            try
            {
                this._lvCommits.BeginUpdate();
                this._lvCommits.Items.Clear();

                commits = commits.Where(c => c.SourceInfo != null).ToList();
                if (this._filterCommits != null)
                {
                    commits.RemoveAll(c => !this._filterCommits(c));
                }

                foreach (var commit in commits)
                {
                    var newItem = new ListViewItem(commit.ID.ToString());
                    newItem.SubItems.Add(commit.Timestamp.ToLocalTime().ToString(CultureInfo.CurrentCulture));
                    newItem.SubItems.Add(commit.UserName);
                    newItem.SubItems.Add(commit.Message);
                    newItem.Tag = commit;
                    newItem.UseItemStyleForSubItems = true;
                    this._lvCommits.Items.Add(newItem);
                }

                if (!this._commitLimit.HasValue)
                {
                    return;
                }

                SimpleCommit lastShown = null;
                ListViewItem currentItemChoice = null;
                this._lvCommits.Refresh();
                foreach (ListViewItem item in this._lvCommits.Items)
                {
                    if (item.Tag is SimpleCommit commit)
                    {
                        if (this._commitLimit == commit.ID)
                        {
                            lastShown = commit;
                            currentItemChoice = item;
                            break;
                        }

                        if ((lastShown == null) || (lastShown.ID < commit.ID))
                        {
                            lastShown = commit;
                            currentItemChoice = item;
                        }
                    }
                }

                if (lastShown == null)
                {
                    return;
                }

                currentItemChoice.Selected = true;
                currentItemChoice.EnsureVisible();
            }
            finally
            {
                if (this._lvCommits.Items.Count > 0)
                {
                    this._lvCommits.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
                }

                this._lvCommits.EndUpdate();
                this.ValidateInputs();
            }
        }

        /// <summary>
        /// Clicking the sorted column again flips the order; clicking another column sorts it
        /// ascending.
        /// </summary>
        private void _lvProjects_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (!(this._lvProjects.ListViewItemSorter is ProjectSorter projectSorter))
            {
                return;
            }

            if (e.Column == projectSorter.ColumnToSort)
            {
                projectSorter.OrderOfSort = projectSorter.OrderOfSort == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            }
            else
            {
                projectSorter.ColumnToSort = e.Column;
                projectSorter.OrderOfSort = SortOrder.Ascending;
            }
            this._lvProjects.Sort();
        }

        /// <summary>
        /// Same toggle rule as the project list, applied to the commit sorter.
        /// </summary>
        private void _lvCommits_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (!(this._lvCommits.ListViewItemSorter is CommitSorter commitSorter))
            {
                return;
            }

            if (e.Column == commitSorter.ColumnToSort)
            {
                commitSorter.OrderOfSort = commitSorter.OrderOfSort == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            }
            else
            {
                commitSorter.ColumnToSort = e.Column;
                commitSorter.OrderOfSort = SortOrder.Ascending;
            }
            this._lvCommits.Sort();
        }

        /// <summary>
        /// Returns without action when the commit has no archive storage references or no available
        /// items. The dialog receives the items grouped by category GUID, each group keyed by its
        /// first item's Category, together with the current selection or the default one. On OK the
        /// choice is cached for this commit, and the label is refreshed; the validity flag is
        /// discarded.
        /// </summary>
        private void _categoriesButton_Click(object sender, EventArgs e)
        {
            if (this.SelectedCommit.SourceInfo?.ProjectArchiveStorageRefs == null ||
                this.SelectedCommit?.SourceInfo?.ProjectArchiveStorageRefs.Count == 0)
            {
                return;
            }

            var allItems = this.GetCachedAvailableItems();
            if (allItems == null || allItems.AvailableItemCount == 0)
            {
                return;
            }

            if (this._categoryDialog == null)
            {
                this._categoryDialog = new CheckoutCategorySelectionDialog();
            }

            this._categoryDialog.AvailableArchiveItems = allItems.AvailableItems
                                                                 .GroupBy((i) => i.ArchiveCategoryGuid)
                                                                 .ToDictionary((g) => g.First().Category, (g) => g.ToList());
            this._categoryDialog.SelectedDeviceRepositoryPath = this.DeviceRepositoryPath;
            this._categoryDialog.SelectedLibraryRepositoryPath = this.LibraryRepositoryPath;
            this._categoryDialog.PreselectedArchiveItems = this._cachedItemSelection.TryGetValue(this.SelectedCommit, out IReadOnlyCollection<JsonItemImpl> itemSelection)
                ? itemSelection
                : allItems.DefaultSelection;
            this._categoryDialog.StartPosition = FormStartPosition.CenterParent;
            if (this._categoryDialog.ShowDialog(this) == DialogResult.OK)
            {
                this._cachedItemSelection[this.SelectedCommit] = this._categoryDialog.SelectedArchiveItems;
                bool isValid = false;
                this.RefreshSelectedCommit(ref isValid);
            }
        }

        /// <summary>
        /// Returns null without a commit or without SourceInfo. Otherwise it computes the items
        /// once per commit. On that first computation, if the continuation info names the same
        /// server, commit and project, its earlier item selection is restored into
        /// _cachedItemSelection by matching category GUID and item ID.
        /// </summary>
        private ProjectArchiveItems GetCachedAvailableItems()
        {
            if (this.SelectedCommit is null ||
                this.SelectedCommit.SourceInfo is null)
            {
                return null;
            }

            if (this._cachedAvailableItems.TryGetValue(this.SelectedCommit, out ProjectArchiveItems allItems))
            {
                return allItems;
            }

            allItems = this.SelectedCommit.SourceInfo.ProjectArchiveStorageRefs.GetProjectArchiveItems(
                ProjectArchiveCategoryHelper.IsDownloadInformation, false);

            ZaldetorCheckoutInfo storedCheckoutInfo = this._continuationInfo?.CheckoutInfo;
            if (storedCheckoutInfo != null &&
                storedCheckoutInfo.ServerUrl == this.ServerUrl &&
                storedCheckoutInfo.SelectedCommit?.ID == this.SelectedCommit?.ID &&
                storedCheckoutInfo.SelectedCommit?.Project?.ID == this.SelectedProject?.ID)
            {
                IReadOnlyCollection<JsonItemImpl> itemLookup = storedCheckoutInfo.ArchiveExtractInfo.ProjectArchiveItems;
                if (itemLookup != null)
                {
                    var lookup = new ItemLookup(itemLookup);
                    this._cachedItemSelection[this.SelectedCommit] = allItems.AvailableItems.Where(lookup.Matches).ToArray();
                }
            }

            this._cachedAvailableItems[this.SelectedCommit] = allItems;
            return allItems;
        }

        /// <summary>
        /// Maps each category GUID to the set of item IDs chosen in it. Example: items (g1, a),
        /// (g1, b) and (g2, a) give g1 → {a, b} and g2 → {a}.
        /// </summary>
        private class ItemLookup : Dictionary<Guid, HashSet<string>>
        {
            internal ItemLookup(IReadOnlyCollection<JsonItemImpl> contInfo)
            {
                foreach (JsonItemImpl con in contInfo)
                {
                    if (this.TryGetValue(con.ArchiveCategoryGuid, out HashSet<string> item))
                    {
                        item.Add(con.Id);
                    }
                    else
                    {
                        this.Add(con.ArchiveCategoryGuid, new HashSet<string>() { con.Id });
                    }
                }
            }

            /// <summary>
            /// True only when the item's category is present and its ID was chosen within that
            /// category. The same ID under another category does not match.
            /// </summary>
            internal bool Matches(JsonItemImpl item)
            {
                return this.TryGetValue(item.ArchiveCategoryGuid, out HashSet<string> names) &&
                       names.Contains(item.Id);
            }
        }
        #endregion

        private void _tbProjectName_TextChanged(object sender, EventArgs e)
        {
            this.ValidateInputs();
        }

        private void _cbProjectLocation_TextChanged(object sender, EventArgs e)
        {
            this.ValidateInputs();
        }

        /// <summary>
        /// Colors are set by hand: a selected row takes the system highlight colors, and a
        /// deselected row goes back to the list's own colors.
        /// </summary>
        private void _lvProjects_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (e.IsSelected)
            {
                e.Item.BackColor = SystemColors.Highlight;
                e.Item.ForeColor = SystemColors.HighlightText;
            }
            else
            {
                e.Item.BackColor = this._lvProjects.BackColor;
                e.Item.ForeColor = this._lvProjects.ForeColor;
            }
        }

        private void _lvCommits_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (e.IsSelected)
            {
                e.Item.BackColor = SystemColors.Highlight;
                e.Item.ForeColor = SystemColors.HighlightText;
            }
            else
            {
                e.Item.BackColor = this._lvCommits.BackColor;
                e.Item.ForeColor = this._lvCommits.ForeColor;
            }
        }

        /// <summary>
        /// Clears the flag, the error icon and the group, so CheckoutCommit no longer asks about
        /// missing categories.
        /// </summary>
        private void ResetMissingCategories()
        {
            this._missingCategories = false;
            this._errorProvider.SetError(this.listBoxMissingCategories, string.Empty);
            this.groupBoxMissingCategories.Visible = false;
        }

        /// <summary>
        /// Lists each category name that lacks an implementation once, sorted by name, dropping
        /// duplicates that differ only in case. It then shows the group with an error icon and sets
        /// _missingCategories; with none missing, it resets all three.
        /// </summary>
        private void CheckAndSetInfoForMissingCategories(ProjectArchiveItems allItems)
        {
            this.listBoxMissingCategories.Items.Clear();

            if (allItems != null && allItems.NotImplCount > 0)
            {
                this.groupBoxMissingCategories.Visible = true;

                IEnumerable<string> categoryNames = allItems.NotImplItems
                                                            .OrderBy((MissingProjectArchiveImplItem x) => x.CategoryName)
                                                            .Select((MissingProjectArchiveImplItem x) => x.CategoryName)
                                                            .Distinct(StringComparer.CurrentCultureIgnoreCase);
                foreach (string categoryName in categoryNames)
                {
                    this.listBoxMissingCategories.Items.Add(categoryName);
                }

                this._errorProvider.SetError(this.listBoxMissingCategories, Resources.PluginsAreMissing);
                this._missingCategories = true;
            }
            else
            {
                this.ResetMissingCategories();
            }
        }

        public string GetOnlineHelpUrl()
        {
            if (!string.IsNullOrWhiteSpace(this.OnlineHelpUrlOverride))
            {
                return this.OnlineHelpUrlOverride;
            }

            return OnlineHelpUrlFallback;
        }

        /// <summary>
        /// Always empty: this dialog is found through GetOnlineHelpUrl, not by keyword.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            return "";
        }
    }
}
