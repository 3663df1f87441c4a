// Stand-in for the host platform: a git commit.

namespace _3S.ElreVia.Git.GitIntegration
{
    public interface IGitCommit
    {
    }
}
