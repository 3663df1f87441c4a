// Stand-in for the host platform: the host's git integration.

namespace _3S.ElreVia.Git.GitIntegration
{
    public interface IGitIntegration
    {
    }
}
