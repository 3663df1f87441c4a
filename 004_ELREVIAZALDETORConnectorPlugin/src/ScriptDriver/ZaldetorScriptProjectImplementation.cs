/*
 * Offers connect, reconnect, synchronize, update and disconnect operations for the project
 * identified by a single handle, and delegates each one to the workflow service. connect and
 * reconnect require a disconnected project; synchronize and update require one that has a Zaldetor
 * reference. The upload paths first check the Git working tree, then build a CommonProjectInfo and
 * pre-check applications, passing this object as the callback. In the callbacks, no applications
 * or no valid applications throws, while partly invalid sets return true. The upload paths then
 * re-read the reference info, while update may replace the project with a newly checked-out one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Git.GitIntegration;
using _3S.ElreVia.ScriptEngine;
using _3S.ElreVia.ScriptEngine.BasicFunctionality;
using _3S.ElreVia.VersionCompatibilityManager;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

#pragma warning disable CA1716

namespace ELREVIA.ZALDETOR.Connector.Plugin.ScriptDriver
{
    public sealed class ZaldetorScriptProjectImplementation: AbstractScriptDriverBase, IZaldetorBootAppCheckCallback
    {
        /// <summary>
        /// Identifies the project in every call to the workflow service, the Git integration and
        /// the engine.
        /// </summary>
        private readonly int _handle;
        private readonly IZaldetorWorkflowService _workflowService;
        private readonly IZaldetorRestApiService _restApiService;
        /// <summary>
        /// The only dependency that is not null-checked; when it is null, the Git checks report no
        /// working tree.
        /// </summary>
        private readonly IGitIntegration _gitIntegration;

        private readonly IScriptDriverProjects _projectDriver;
        private readonly IEngine _engine;

        internal ZaldetorScriptProjectImplementation(int handle,
            IZaldetorWorkflowService workflowService,
            IZaldetorRestApiService restApiService,
            IScriptDriverProjects projectDriver,
            IEngine engine,
            IGitIntegration gitIntegration,
            IMessageLoopAwaiter messageLoopAwaiter) : base(messageLoopAwaiter)
        {
            _handle = handle;
            _workflowService = workflowService ?? throw new ArgumentNullException(nameof(workflowService));
            _restApiService = restApiService ?? throw new ArgumentNullException(nameof(restApiService));
            _projectDriver = projectDriver ?? throw new ArgumentNullException(nameof(projectDriver));
            _engine = engine ?? throw new ArgumentNullException(nameof(engine));
            _gitIntegration = gitIntegration;
        }

        /// <summary>
        /// Asked of the workflow service on each read; nothing is cached here.
        /// </summary>
        public bool is_connected
        {
            get { return _workflowService.IsProjectConnected(_handle); }
        }

        /// <returns>
        /// <c>null</c> if the project is not connected.
        /// </returns>
        public ZaldetorReferenceInfo zaldetor_reference_info
        {
            // Returns a new wrapper on each access, built from the reference the workflow service
            // currently holds.
            get
            {
                if (!_workflowService.TryGetZaldetorRef(_handle, out var zaldetorRef))
                {
                    return null;
                }

                return new ZaldetorReferenceInfo(zaldetorRef);
            }
        }

        public void disconnect()
        {
            _workflowService.DisconnectProject(_handle);
        }

        /// <summary>
        /// Converts the string with ToUrl and delegates to the Uri overload.
        /// </summary>
        public ZaldetorReferenceInfo connect(string server_url, string commit_message, string project_name)
        {
            return connect(ToUrl(server_url), commit_message, project_name);
        }

        /// <summary>
        /// Creates a new server project: guard, Git check, project info, application pre-check,
        /// connect, then re-read the reference, which is null if no reference was stored.
        /// </summary>
        public ZaldetorReferenceInfo connect(Uri server_url, string commit_message, string project_name)
        {
            if (is_connected)
            {
                throw new InvalidOperationException("This is not allowed for connected projects.");
            }

            // Runs before CommonProjectInfo is built because it saves all editors and supplies
            // both Git values the info needs.
            var gitTree = CheckGitWorkingTree(out var hasGitChanges);

            var projectInfo = new CommonProjectInfo(_handle, NormalizeUrl(server_url), commit_message, null,
                gitTree, hasGitChanges);

            // Passes this object as the callback, so a project with no valid applications throws
            // here before anything is sent to the server.
            var applicationsWithoutProjectInfo = _workflowService.PreCheckApplications(_handle, this);
            _workflowService.ConnectProjectToServer(projectInfo, project_name, applicationsWithoutProjectInfo);
            return zaldetor_reference_info;
        }

        public ZaldetorReferenceInfo reconnect(string server_url, string commit_message, long existing_project_id)
        {
            return reconnect(ToUrl(server_url), commit_message, existing_project_id);
        }

        /// <summary>
        /// Same steps as connect, but it commits to an existing server project id instead of
        /// creating a project.
        /// </summary>
        public ZaldetorReferenceInfo reconnect(Uri server_url, string commit_message, long existing_project_id)
        {
            if (is_connected)
            {
                throw new InvalidOperationException("This is not allowed for connected projects.");
            }

            var gitTree = CheckGitWorkingTree(out var hasGitChanges);

            var projectInfo = new CommonProjectInfo(_handle, NormalizeUrl(server_url), commit_message, null,
                gitTree, hasGitChanges);

            var applicationsWithoutProjectInfo = _workflowService.PreCheckApplications(_handle, this);
            _workflowService.CommitProjectToServer(projectInfo, existing_project_id, applicationsWithoutProjectInfo);
            return zaldetor_reference_info;
        }

        /// <summary>
        /// Returns whether a Git working tree exists; hasGitChanges can be true only in that case.
        /// Example: with no Git integration the result is false and hasGitChanges is false; with a
        /// tree and an unsaved edit, the edit is saved first and the result is true, true.
        /// </summary>
        internal bool CheckGitWorkingTree(out bool hasGitChanges)
        {
            hasGitChanges = false;
            if (_gitIntegration == null)
            {
                return false;
            }

            if (!_gitIntegration.HasGitWorkingTree(_handle))
            {
                return false;
            }

            // Saving first lets the uncommitted-changes check see edits still open in editors.
            _engine.EditorManager.SaveAllEditors(true);

            hasGitChanges = _gitIntegration.HasUncommittedChanges(_handle);

            return true;
        }

        /// <summary>
        /// Uses the server URL and project id stored in the current reference, so the caller
        /// supplies only the commit message.
        /// </summary>
        public ZaldetorReferenceInfo synchronize(string commit_message)
        {
            if (!_workflowService.TryGetZaldetorRef(_handle, out var zaldetorRef))
            {
                throw new InvalidOperationException("This is only allowed for connected projects.");
            }

            var gitTree = CheckGitWorkingTree(out var hasGitChanges);

            // The stored URL is normalized again, as in the other paths, before it goes into the
            // project info.
            var projectInfo = new CommonProjectInfo(_handle, NormalizeUrl(zaldetorRef.ServerUrl), commit_message, null,
                gitTree, hasGitChanges);

            var applicationsWithoutProjectInfo = _workflowService.PreCheckApplications(_handle, this);
            _workflowService.CommitProjectToServer(projectInfo, zaldetorRef.ProjectId, applicationsWithoutProjectInfo);
            return zaldetor_reference_info;
        }

        /// <summary>
        /// Returns null when already current; otherwise it closes the project, checks out the
        /// newest commit into the same path and returns a script project for the new handle.
        /// </summary>
        public IExtendedObject<IScriptProject> update()
        {
            if (!_workflowService.TryGetZaldetorRef(_handle, out var zaldetorRef))
            {
                throw new InvalidOperationException("This is only allowed for connected projects.");
            }

            var project = _engine.Projects.GetProjectByHandle(_handle);

            using (var cancellationTokenSource = new CancellationTokenSource())
            {
                var commits = MessageLoopAwaiter.AwaitMessageLoop(
                    _restApiService.GetCommitsOfProject(NormalizeUrl(zaldetorRef.ServerUrl), zaldetorRef.ProjectId,
                        cancellationTokenSource.Token));

                // First throws InvalidOperationException if the server returns no commits.
                var newestCommit = commits.First();

                // Picks the highest ID in one pass; for IDs 5, 9 and 7 the newest is 9, and with
                // BaseCommit 9 the check below returns null.
                foreach (var commit in commits.Skip(1))
                {
                    if (commit.ID > newestCommit.ID)
                    {
                        newestCommit = commit;
                    }
                }

                if (newestCommit.ID <= zaldetorRef.BaseCommit)
                {
                    // You are up to date
                    return null;
                }

                // Targets the current project path, so the checkout replaces the files of the
                // project that is closed next.
                var checkoutInfo = new ZaldetorCheckoutInfo(NormalizeUrl(zaldetorRef.ServerUrl), newestCommit, project.Path, null);

                // close project to be permitted to overwrite it
                project.Close();

                // The old project object is closed at this point, so callers must use the returned
                // object, which wraps the new handle.
                var newProjectHandle = _workflowService.CheckoutProjectFromServer(checkoutInfo, PcbFake.Instance,
                    true, (VersionUpdateFlags)1);

                return _projectDriver.CreateScriptProject(newProjectHandle);
            }
        }

        void IZaldetorBootAppCheckCallback.NoApplicationsFound(int projectHandle)
        {
            throw new InvalidOperationException(Resources.ProjectDoesNotContainAnyApplicationsErrorMessage);
        }

        void IZaldetorBootAppCheckCallback.NoValidApplicationsFound(
            IReadOnlyCollection<IMetaObjectStub> filteredApplications)
        {
            // The message includes how many applications were filtered out.
            throw new InvalidOperationException(string.Format(Resources.ZALDETORWorkflowServiceCannotSynchronizeAnyApplicationMessage, filteredApplications.Count));
        }

        /// <summary>
        /// Unlike the other two callbacks this one never throws; it returns true for any remaining
        /// and skipped applications.
        /// </summary>
        bool IZaldetorBootAppCheckCallback.SomeInvalidApplicationsFound(IReadOnlyList<IMetaObjectStub> remaining,
            IReadOnlyCollection<IMetaObjectStub> toSkip)
        {
            return true;
        }
    }
}
