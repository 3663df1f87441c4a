// Stand-in for the host platform: a git commit.

namespace _3S.ElreVia.Git.GitIntegration
{
    public interface IGitCommit
    {
        string ShaString { get; }

        string AuthorString { get; }

        string DateString { get; }

        string MessageShortString { get; }

        string MessageString { get; }
    }
}
