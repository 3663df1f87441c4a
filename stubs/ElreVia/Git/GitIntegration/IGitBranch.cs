// Stand-in for the host platform: a git branch.

namespace _3S.ElreVia.Git.GitIntegration
{
    public interface IGitBranch
    {
        string CanonicalName { get; }

        string FriendlyName { get; }

        string RemoteName { get; }

        string UpstreamBranchCanonicalName { get; }

        bool IsCurrentRepositoryHead { get; }

        bool IsRemote { get; }

        bool IsTracking { get; }

        IGitBranch TrackedBranch { get; }
    }
}
