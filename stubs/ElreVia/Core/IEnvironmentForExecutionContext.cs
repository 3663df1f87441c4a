// Stand-in for the host platform: runs callbacks in the host's execution context.

namespace _3S.ElreVia.Core
{
    public interface IEnvironmentForExecutionContext
    {
        object InvokeCallback(System.Delegate callback, object[] args, bool bAsync);
    }
}
