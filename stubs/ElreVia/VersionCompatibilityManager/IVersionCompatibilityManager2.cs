// Stand-in for the host platform: the version compatibility of projects.

namespace _3S.ElreVia.VersionCompatibilityManager
{
    public interface IVersionCompatibilityManager2 : IVersionCompatibilityManager
    {
        void SetVersionUpdateFlags(VersionUpdateFlags flags);
    }
}
