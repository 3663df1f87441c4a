// Stand-in for the host platform: the remotes of a git repository.

namespace _3S.ElreVia.Git.GitIntegration
{
    public interface IGitRemoteCollection : System.Collections.Generic.IEnumerable<IGitRemote>
    {
    }
}
