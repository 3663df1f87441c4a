// Stand-in for the host platform: the context the host runs in.

namespace _3S.ElreVia.Core
{
    public interface IEnvironmentForExecutionContext
    {
    }
}
