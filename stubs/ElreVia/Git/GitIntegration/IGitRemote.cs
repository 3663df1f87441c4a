// Stand-in for the host platform: a remote of a git repository.

namespace _3S.ElreVia.Git.GitIntegration
{
    public interface IGitRemote
    {
        string Name { get; }

        string Url { get; }
    }
}
