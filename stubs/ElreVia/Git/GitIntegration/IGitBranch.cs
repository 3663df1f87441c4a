// Stand-in for the host platform: a git branch.

namespace _3S.ElreVia.Git.GitIntegration
{
    public interface IGitBranch
    {
    }
}
