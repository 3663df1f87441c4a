// Stand-in for the host platform: the branches of a git repository.

namespace _3S.ElreVia.Git.GitIntegration
{
    public interface IGitBranchCollection : System.Collections.Generic.IEnumerable<IGitBranch>
    {
    }
}
