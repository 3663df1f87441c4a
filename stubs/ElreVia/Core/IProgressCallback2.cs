// Stand-in for the host platform: progress with the second set of members.

namespace _3S.ElreVia.Core
{
    public interface IProgressCallback2 : IProgressCallback
    {
    }
}
