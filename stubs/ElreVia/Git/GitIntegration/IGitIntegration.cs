// Stand-in for the host platform: the host's git integration.

namespace _3S.ElreVia.Git.GitIntegration
{
    public interface IGitIntegration
    {
        bool HasGitWorkingTree(int nProjectHandle);

        bool HasUncommittedChanges(int nProjectHandle);

        IGitRemoteCollection GitRemotes(int nProjectHandle);

        IGitBranch GitHead(int nProjectHandle);

        IGitCommit GitHeadTip(int nProjectHandle);

        IGitBranchCollection GitBranch(int nProjectHandle);
    }
}
