/*
 * Copies a project's Git state from the Git integration's interfaces into plain Zaldetor data
 * objects. CalculateRemoteRefs drives the process: it checks that the integration and a working
 * tree exist, then converts the remotes, head branch, head commit and all branches with the
 * ToZaldetor overloads. It finally logs a one-line summary. Each converter returns null for null
 * input.
 */
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Git.GitIntegration;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    internal static class GitConverters
    {
        internal static Dictionary<string, string> ToZaldetor(this IGitRemoteCollection remotes)
        {
            if (remotes == null)
                return null;

            // Keyed by remote name; ToDictionary throws if two remotes share a name.
            return remotes.ToDictionary(r => r.Name, r => r.Url);
        }

        internal static ZaldetorGitBranch ToZaldetor(this IGitBranch gitBranch)
        {
            if (gitBranch == null)
                return null;

            // TrackedBranch is converted recursively by this same method, and the recursion ends
            // at a branch whose tracked branch is null.
            return new ZaldetorGitBranch
            {
                CanonicalName = gitBranch.CanonicalName,
                FriendlyName = gitBranch.FriendlyName,
                RemoteName = gitBranch.RemoteName,
                UpstreamBranchCanonicalName = gitBranch.UpstreamBranchCanonicalName,
                IsCurrentRepositoryHead = gitBranch.IsCurrentRepositoryHead,
                IsRemote = gitBranch.IsRemote,
                IsTracking = gitBranch.IsTracking,
                TrackedBranch = ToZaldetor(gitBranch.TrackedBranch)
            };
        }

        internal static ZaldetorGitCommit ToZaldetor(this IGitCommit gitCommit)
        {
            if (gitCommit == null)
                return null;

            return new ZaldetorGitCommit
            {
                ShaString = gitCommit.ShaString,
                AuthorString = gitCommit.AuthorString,
                DateString = gitCommit.DateString,
                MessageShortString = gitCommit.MessageShortString,
                MessageString = gitCommit.MessageString
            };
        }

        internal static Dictionary<string, ZaldetorGitBranch> ToZaldetor(this IGitBranchCollection gitBranchCollection)
        {
            if (gitBranchCollection == null)
                return null;

            // Keyed by canonical name, with each value converted by the branch overload, including
            // its tracked branch.
            return gitBranchCollection.ToDictionary(b => b.CanonicalName, ToZaldetor);
        }

        internal static GitRemoteReferences CalculateRemoteRefs(this CommonProjectInfo info)
        {
            var _projectHandle = info.ProjectHandle;

            var gitIntegration = APEnvironment.GitIntegrationOrNull;

            // When the Git integration or a working tree is missing, an informational message is
            // logged and null is returned, so callers must handle a missing result.
            if (gitIntegration == null)
            {
                ZALDETORMessage.CreateAndAddMessage(
                    Resources.GitSync_NoPlugin,
                    severity: Severity.Text);

                return null;
            }

            if (!gitIntegration.HasGitWorkingTree(_projectHandle))
            {
                ZALDETORMessage.CreateAndAddMessage(
                    Resources.GitSyncNotConnected,
                    severity: Severity.Text);

                return null;
            }

            // HasUncommittedChanges comes from the project info passed in, not from the Git
            // integration.
            var refs = new GitRemoteReferences
            {
                GitRemotes = gitIntegration.GitRemotes(_projectHandle).ToZaldetor(),
                GitBranch = gitIntegration.GitHead(_projectHandle).ToZaldetor(),
                GitCommit = gitIntegration.GitHeadTip(_projectHandle).ToZaldetor(),
                GitBranchCollection = gitIntegration.GitBranch(_projectHandle).ToZaldetor(),

                HasUncommittedChanges = info.HasUncommittedChanges
            };

            // A missing head branch or commit is logged as "<null>", and a missing collection as a
            // count of 0.
            var currentBranchName = refs.GitBranch?.CanonicalName ?? "<null>";
            var commitSha = refs.GitCommit?.ShaString ?? "<null>";
            // The clean or not-clean text is picked from resources by the uncommitted-changes
            // flag.
            var workingTreeStatus = refs.HasUncommittedChanges ? Resources.GitSync_NotClean : Resources.GitSync_Clean;
            var remotes = refs.GitRemotes?.Count ?? 0;
            var branches = refs.GitBranchCollection?.Count ?? 0;

            ZALDETORMessage.CreateAndAddMessage(
                string.Format(Resources.GitSync_DetailsLogMessage, currentBranchName, commitSha, workingTreeStatus, remotes, branches),
                severity: Severity.Text);

            return refs;
        }
    }
}
