// Stand-in for the host platform: the version compatibility of projects: how the versions of an
// opened project are chosen.
namespace _3S.ElreVia.VersionCompatibilityManager
{
    public interface IVersionCompatibilityManager
    {
        void SetVersionSelectionMode(VersionSelectionMode mode);
    }
}
